namespace MeltaVo.Core.Code.GoSignup.TabBar
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Drawing;
    using System.Threading.Tasks;
    using Code.Common;
    using Code.Common.Services.DeviceInfo;
    using Code.Common.Services.ServiceErrorHandling;
    using Code.Common.Services.Text;
    using Code.Go.Common;
    using Code.Go.Common.GoService;
    using Code.GoSignup.Tabs;
    using Code.GoSignup.Tabs.Messages;
    using Common.TabBar;
    using Messages;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;
    using MileFen.Core.Common.Models;
    using MileFen.Core.Resources.Styles.Headers;
    using Services;
    using Base.MvxMessages;
    using Code.Home;
    using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

    /// <summary>
    /// Go tab bar view model.
    /// </summary>
    public class GoSignupTabBarViewModel : BaseTabBarViewModel
    {
        /// <summary>
        /// The name that is used for the analytics Component Name.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.TabbarGoSignup;

        /// <summary>
        /// Gets or sets the data for the form when signing up for GO.
        /// </summary>
        public static GoFormData CurrentFormData;

        /// <summary>
        /// Device info service.
        /// </summary>
        private readonly IDeviceInfoService _deviceInfoService;

        /// <summary>
        /// MvxMessenger injected into the constructor.
        /// </summary>
        private readonly IMvxMessenger _mvxMessenger;

        /// <summary>
        /// Service for handling server errors.
        /// </summary>
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Service that retrieves data for registering for GO.
        /// </summary>
        private readonly IGoRegistrationService _goRegistrationService;

        /// <summary>
        /// Token received from subscribing to the <see cref="TabNavigationMessage"/>.
        /// </summary>
        private MvxSubscriptionToken _tokenNavigation;

        /// <summary>
        /// Token received from subscribing to the <see cref="ChangeNextButtonDisabledStateMessage"/>.
        /// </summary>
        private MvxSubscriptionToken _tokenChangeNextButtonDisabledState;

        /// <summary>
        /// Token received from subscribing to the <see cref="EnterForegroundMessage"/>.
        /// </summary>
        private MvxSubscriptionToken _appToForegroundSubscriptionToken;

        /// <summary>
        /// Token received from subscribing to the <see cref="EnterBackgroundMessage"/>.
        /// </summary>
        private MvxSubscriptionToken _appToBackgroundSubscriptionToken;

        /// <summary>
        /// Specifies if the current view model was navigated into. Is true if you go forward, false if you click the back button. 
        /// Is used in determining whether or not to subscribe to tab messages.
        /// </summary>
        private bool _viewModelIsActive;

        /// <summary>
        /// Private member for <see cref="IsNextButtonDisabled"/>.
        /// </summary>
        private bool _isNextButtonDisabled = true;

        /// <summary>
        /// Private member for <see cref="NextButtonText"/>
        /// </summary>
        private string _nextButtonText;

        /// <summary>
        /// The task that performs some operation which is awaited and does not require
        /// any input from the user to verify if it is complete.
        /// </summary>
        private MvxNotifyTask _loaderTask;
        
        /// <summary>
        /// Gets the "Next" text for the next button.
        /// </summary>
        private string _nextButtonNextText =>
            TextService.Format(
                Messages.go_registration_general_buttons_next_action,
                TextType.Action);

        /// <summary>
        /// Gets the "Complete" text for the next button.
        /// </summary>
        private string _nextButtonCompleteText =>
            TextService.Format(
                Messages.go_registration_terms_finish_action,
                TextType.Action);

        /// <summary>
        /// Gets the preivous button text.
        /// </summary>
        public string PreviousButtonText =>
            TextService.Format(
                Messages.go_registration_general_buttons_previous_action,
                TextType.Action);

        /// <summary>
        /// Gets the color to use for the header background.
        /// </summary>
        public Color HeaderBackgroundColor =>
            new OpcoOverrideColor(
                HeaderStyle.BaseHeaderStyle.BackgroundColor, // Will use the HeaderStyle's header background color when SOLNERIA
                MileFen.Core.Resources.ColorSets.ColorSets.Background, // Will use the Background color for the second opco
                HeaderStyle.BaseHeaderStyle.BackgroundColor); // Will use the background color in the tab bar in all other cases

        /// <summary>
        /// Gets the end color of the header gradient
        /// This should match the end color defined in the GoSignupHeaderRenderer classes.
        /// </summary>
        public Color HeaderEndBackroundColor =>
            new OpcoOverrideColor(
                MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandTertiary, // Will use the BrandTertiary color when SOLNERIA
                MileFen.Core.Resources.OpcoColors.RalrenorColors.UIWhite, // Will use the UIWhite value for the second opco
                HeaderStyle.BaseHeaderStyle.BackgroundColor); // Will use the background color in the tab bar in all other cases
        
        /// <summary>
        /// Gets or sets the text displayed on the Next Button.
        /// </summary>
        public string NextButtonText
        {
            get => _nextButtonText;
            set
            {
                SetProperty(ref _nextButtonText, value);
            }
        }

        /// <summary>
        /// Gets or sets if the next button is allowed to be clicked or not.
        /// </summary>
        public bool IsNextButtonDisabled
        {
            get => _isNextButtonDisabled;
            set
            {
                SetProperty(ref _isNextButtonDisabled, value);
            }
        }

        /// <summary>
        /// Gets or sets the task that performs some operation which is awaited and does not require
        /// any input from the user to verify if it is complete.
        /// </summary>
        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        /// <summary>
        /// Gets the command for when the PreviousStep Button is clicked.
        /// </summary>
        public IMvxAsyncCommand PreviousButtonClickedCommand =>
            new MvxAsyncCommand(ExecutePreviousButtonClickedCommandAsync);

        /// <summary>
        /// Gets the command for when the NextButton is clicked.
        /// </summary>
        public IMvxAsyncCommand NextButtonClickedCommand =>
            new MvxAsyncCommand(ExecuteNextButtonClickedCommandAsync);

        /// <summary>
        /// Initializes a new instance of the <see cref="GoSignupTabBarViewModel"/> class.
        /// </summary>
        /// <param name="deviceInfoService">Injected <see cref="IDeviceInfoService"/>.</param>
        /// <param name="mvxMessenger">Injected <see cref="IMvxMessenger"/>.</param>
        /// <param name="serviceErrorHandlingService">Service that handles service errors.</param>
        /// <param name="goRegistrationService">Service that interacts with the Go backend endpoints.</param>
        public GoSignupTabBarViewModel(
            IDeviceInfoService deviceInfoService,
            IMvxMessenger mvxMessenger,
            IServiceErrorHandlingService serviceErrorHandlingService,
            IGoRegistrationService goRegistrationService)
        {
            _deviceInfoService = deviceInfoService;
            _mvxMessenger = mvxMessenger;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _goRegistrationService = goRegistrationService;
        }

        /// <inheritdoc/>
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <inheritdoc/>
        public override async Task Initialize()
        {
            // Only subscribe to tab change messages once
            await SubscribeToTabMessages();
            
            // NextButtonText may already hold a value restored by ReloadFromBundle, for example
            // the "Complete" text on the privacy step. It is set to "Next" only when nothing was
            // restored, so a restored label is not overwritten.
            if (string.IsNullOrEmpty(NextButtonText))
            {
                NextButtonText = _nextButtonNextText;
            }
            
            // The order of this list defines the tab indexes. Every CurrentIndex comparison in
            // OnPreviousStep and OnNextStep uses Tabs.IndexOf, so reordering the list changes
            // positions but not which step follows which. The navigation order still has to match
            // the order used in LoadTabsAsync.
            Tabs = ImmutableList.Create(
                typeof(SearchingForJobsTabViewModel),
                typeof(RegionSelectionTabViewModel),
                typeof(JobTypesSelectionTabViewModel),
                typeof(WorkExperienceTabViewModel),
                typeof(ContactInfoTabViewModel),
                typeof(PersonalInfoTabViewModel),
                typeof(AddressInfoTabViewModel),
                typeof(PrivacyStatementTabViewModel),
                typeof(MailingListTabViewModel));

            // An InitialTabType that is not one of the wizard tabs is ignored, and CurrentIndex
            // keeps whatever value it already had.
            if (InitialTabType != null &&
                Tabs.Contains(InitialTabType))
            {
                CurrentIndex = Tabs.IndexOf(InitialTabType);
            }
            
            // Tabs and CurrentIndex are both assigned before the base initialization runs, so the
            // base class sees the final list and starting index.
            await base.Initialize();
        }

        /// <inheritdoc/>
        protected override async Task LoadTabsAsync()
        {
            // All nine tab navigations start at once and are awaited together, so their creation
            // order is not guaranteed. Only the completion of the whole set is awaited.
            var tasks = new List<Task>
            {
                NavigationService.Navigate<SearchingForJobsTabViewModel>(),
                NavigationService.Navigate<RegionSelectionTabViewModel>(),
                NavigationService.Navigate<JobTypesSelectionTabViewModel>(),
                NavigationService.Navigate<WorkExperienceTabViewModel>(),
                NavigationService.Navigate<ContactInfoTabViewModel>(),
                NavigationService.Navigate<PersonalInfoTabViewModel>(),
                NavigationService.Navigate<AddressInfoTabViewModel>(),
                NavigationService.Navigate<PrivacyStatementTabViewModel>(),
                NavigationService.Navigate<MailingListTabViewModel>(),
            };

            await Task.WhenAll(tasks);

            // iOS is fine without any wait time, but the Android seems to need it, otherwise it says that there is no backstack fragment at index 0.
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                // Android is given a fixed 100 ms pause before the initial tab is shown, to avoid
                // the missing backstack fragment error.
                await Task.Delay(100);
            }

            // TabsLoaded is set before ShowInitialTab, which runs only after every tab has
            // finished navigating.
            TabsLoaded = true;
            await ShowInitialTab();

            // CurrentFormData is static and outlives this instance. Metadata is fetched only when
            // no form data exists yet and the wizard starts on the first tab. A restored state, or
            // a flow resumed on a later tab, keeps its existing data and makes no request.
            if (CurrentFormData == null &&
                CurrentIndex == 0)
            {
                LoaderTask = MvxNotifyTask.Create(async () =>
                {
                    // The result arrives only through the callbacks. On success it is stored in
                    // CurrentFormData; on failure it goes to the error handling service. Wrapping
                    // the call in LoaderTask lets the view bind to its running state.
                    await _goRegistrationService.GetRegistrationMetadata(OnGetRegistrationMetadataSuccess, OnGetRegistrationMetadataError);
                });
            }
        }

        /// <inheritdoc/>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // The bundle keys come from nameof, so renaming one of these properties changes its
            // key. Save and reload must use the same names, or the restored value falls back to
            // its default.
            SaveStateToBundle(bundle, nameof(CurrentFormData), CurrentFormData);
            SaveStateToBundle(bundle, nameof(IsNextButtonDisabled), IsNextButtonDisabled);
            SaveStateToBundle(bundle, nameof(NextButtonText), NextButtonText);
        }

        /// <inheritdoc/>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // The current value is passed as the fallback, so a key missing from the bundle leaves
            // the property unchanged.
            CurrentFormData = ReloadFromBundle(state, nameof(CurrentFormData), CurrentFormData);
            IsNextButtonDisabled = ReloadFromBundle(state, nameof(IsNextButtonDisabled), IsNextButtonDisabled);
            NextButtonText = ReloadFromBundle(state, nameof(NextButtonText), NextButtonText);
        }

        /// <inheritdoc />
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // The flag is set before subscribing, so a foreground message that arrives afterwards
            // resubscribes to tab messages instead of dropping them.
            _viewModelIsActive = true;
            await SubscribeToTabMessages();
            await SubscribeToAppForegroundMessages();
        }

        /// <inheritdoc />
        public override async void ViewDisappeared()
        {
            base.ViewDisappeared();

            // Clearing the flag first means a later foreground message unsubscribes rather than
            // resubscribes while this view is hidden.
            _viewModelIsActive = false;
            await UnsubscribeFromTabMessages();
            await UnsubscribeFromAppForegroundMessages();
        }

        /// <inheritdoc />
        protected override Task ExecuteBackCommand()
        {
            // The analytics back event is sent before stepping back, so it is recorded even when
            // stepping back closes the flow.
            SendAnalyticsBackEvent();
            return OnPreviousStep();
        }

        /// <summary>
        /// Receives the message for when the app has entered the foreground
        /// and will tell the current viewmodel to resubscribe to its tab change messages.
        /// </summary>
        /// <param name="message">The message that is received, which will have the reference to the original sender.</param>
        private void OnAppWentToForeground(EnterForegroundMessage message)
        {
            if (_viewModelIsActive)
            {
                SubscribeToTabMessages();
            }
            else
            {
                UnsubscribeFromTabMessages();
            }
        }

        /// <summary>
        /// Receivees the message for when the app has entered the background, that is sent from another tab bar.
        /// This will then tell the current tab bar to unsubscribe from the tab change messages to prevent leak memory, 
        /// as the current view model will still be active and in memory, but not on the current tab bar.
        /// </summary>
        /// <param name="message">The message that is received, which will have the reference to the original sender.</param>
        private void OnAppWentToBackground(EnterBackgroundMessage message)
        {
            UnsubscribeFromTabMessages();
        }

        /// <summary>
        /// Handles subscribing to <see cref="TabNavigationMessage"/> if the token is null.
        /// </summary>
        private Task SubscribeToTabMessages()
        {
            // Each token is checked before subscribing, so repeated calls from Initialize,
            // ViewAppeared and the foreground handler never add a second handler.
            if (_tokenNavigation == null)
            {
                _tokenNavigation = _mvxMessenger.Subscribe<TabNavigationMessage>(OnTabNavigationMessageReceived);
            }

            if (_tokenChangeNextButtonDisabledState == null)
            {
                _tokenChangeNextButtonDisabledState = _mvxMessenger.Subscribe<ChangeNextButtonDisabledStateMessage>(OnChangeNextButtonDisabledStateMessageReceived);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles unsubscribing from <see cref="TabNavigationMessage"/> if the token is not null.
        /// </summary>
        private Task UnsubscribeFromTabMessages()
        {
            if (_tokenNavigation != null)
            {
                _mvxMessenger.Unsubscribe<TabNavigationMessage>(_tokenNavigation);
                // The token is cleared after unsubscribing, so a later SubscribeToTabMessages call
                // can subscribe again.
                _tokenNavigation = null;
            }

            if (_tokenChangeNextButtonDisabledState != null)
            {
                _mvxMessenger.Unsubscribe<ChangeNextButtonDisabledStateMessage>(_tokenChangeNextButtonDisabledState);
                _tokenChangeNextButtonDisabledState = null;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles subscribing to <see cref="EnterForegroundMessage"/> and <see cref="EnterBackgroundMessage"/>.
        /// </summary>
        private Task SubscribeToAppForegroundMessages()
        {
            if (_appToForegroundSubscriptionToken == null)
            {
                // If the messenger is null, the token stays null and no foreground handling is
                // registered.
                _appToForegroundSubscriptionToken = _mvxMessenger?.Subscribe<EnterForegroundMessage>(OnAppWentToForeground);
            }

            if (_appToBackgroundSubscriptionToken == null)
            {
                _appToBackgroundSubscriptionToken = _mvxMessenger?.Subscribe<EnterBackgroundMessage>(OnAppWentToBackground);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles unsubscribing from <see cref="EnterForegroundMessage"/> and <see cref="EnterBackgroundMessage"/>.
        /// </summary>
        private Task UnsubscribeFromAppForegroundMessages()
        {
            if (_appToForegroundSubscriptionToken != null)
            {
                _mvxMessenger.Unsubscribe<EnterForegroundMessage>(_appToForegroundSubscriptionToken);
                _appToForegroundSubscriptionToken = null;
            }

            if (_appToBackgroundSubscriptionToken != null)
            {
                _mvxMessenger.Unsubscribe<EnterBackgroundMessage>(_appToBackgroundSubscriptionToken);
                _appToBackgroundSubscriptionToken = null;
            }
        
            return Task.CompletedTask;
        }

        /// <summary>
        /// Receives the message of the tab navigation and determines how to navigate.
        /// </summary>
        /// <param name="message">The message that is received.</param>
        private async void OnTabNavigationMessageReceived(TabNavigationMessage message)
        {
            switch (message.NavigationType)
            {
                case GoSignupTabNavigationType.PreviousStep:
                    await OnPreviousStep(message.NavigateToType);
                    break;
                case GoSignupTabNavigationType.NextStep:
                    await OnNextStep(message.NavigateToType);
                    break;
                case GoSignupTabNavigationType.BackToHome:
                    await OnBackToHome();
                    break;
            }
        }

        /// <summary>
        /// Goes to the previous step in the Go signup flow.
        /// </summary>
        /// <returns>An awaitable/async task.</returns>
        public async Task OnPreviousStep(Type navigateToType = null)
        {
            // Stepping back always disables the next button again. The tab being shown must
            // re-enable it through a ChangeNextButtonDisabledStateMessage. The label also returns
            // to "Next", because only the privacy step uses "Complete".
            IsNextButtonDisabled = true;
            NextButtonText = _nextButtonNextText;

            if (navigateToType != null)
            {
                // A target type that is one of the wizard tabs just switches the visible tab. Any
                // other type is opened as a separate page, and the current tab is left unchanged.
                if (Tabs.Contains(navigateToType))
                {
                    CurrentIndex = Tabs.IndexOf(navigateToType);
                }
                else
                {
                    await NavigationService.Navigate(navigateToType);
                }
            }
            else
            {
                // Going back from the first step closes the whole flow and clears the shared form
                // data, instead of changing tabs.
                if (CurrentIndex == Tabs.IndexOf(typeof(SearchingForJobsTabViewModel)))
                {
                    await Close();
                    return;
                }
                
                if (CurrentIndex == Tabs.IndexOf(typeof(RegionSelectionTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(SearchingForJobsTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(JobTypesSelectionTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(RegionSelectionTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(WorkExperienceTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(JobTypesSelectionTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(ContactInfoTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(WorkExperienceTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInfoTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(ContactInfoTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(AddressInfoTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(PersonalInfoTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(PrivacyStatementTabViewModel)))
                {
                    // With prefilled form data, the personal and address steps are skipped when
                    // moving forward, so going back from the privacy step returns to the contact
                    // step.
                    if (CurrentFormData != null && CurrentFormData.FormIsPrefilled)
                    {
                        CurrentIndex = Tabs.IndexOf(typeof(ContactInfoTabViewModel));
                    }
                    else
                    {
                        CurrentIndex = Tabs.IndexOf(typeof(AddressInfoTabViewModel));
                    }
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(MailingListTabViewModel)))
                {
                    // Going back from the mailing list step jumps to the job types step rather
                    // than to the step just before it.
                    CurrentIndex = Tabs.IndexOf(typeof(JobTypesSelectionTabViewModel));
                }
            }
        }

        /// <summary>
        /// Goes to the next step in the Go signup flow.
        /// </summary>
        /// <returns>An awaitable/async task.</returns>
        public async Task OnNextStep(Type navigateToType = null)
        {
            NextButtonText = _nextButtonNextText;

            if (navigateToType != null)
            {
                if (Tabs.Contains(navigateToType))
                {
                    // The next button is disabled only when the wizard stays inside the tab bar.
                    // Opening an outside page leaves its state as it was.
                    IsNextButtonDisabled = true;
                    CurrentIndex = Tabs.IndexOf(navigateToType);
                }
                else
                {
                    await NavigationService.Navigate(navigateToType);
                }
            }
            else
            {
                IsNextButtonDisabled = true;
                // The privacy step is the last one. Pressing next there leaves the wizard for the
                // assessment page. The shared form data is cleared and all subscriptions are
                // dropped first, so this instance no longer reacts to tab or app lifecycle
                // messages.
                if (CurrentIndex == Tabs.IndexOf(typeof(PrivacyStatementTabViewModel)))
                {
                    CurrentFormData = null;
                    await UnsubscribeFromTabMessages();
                    await UnsubscribeFromAppForegroundMessages();
                    await NavigationService.Navigate<GoAssessmentViewModel>();
                    return;
                }
                
                if (CurrentIndex == Tabs.IndexOf(typeof(SearchingForJobsTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(RegionSelectionTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(RegionSelectionTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(JobTypesSelectionTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(JobTypesSelectionTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(WorkExperienceTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(WorkExperienceTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(ContactInfoTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(ContactInfoTabViewModel)))
                {
                    // When the form was prefilled, the wizard jumps straight from the contact step
                    // to the privacy step. Because that is the final step, the button reads
                    // "Complete".
                    if (CurrentFormData != null && CurrentFormData.FormIsPrefilled)
                    {
                        CurrentIndex = Tabs.IndexOf(typeof(PrivacyStatementTabViewModel));
                        // The label is set after CurrentIndex, overriding the "Next" text assigned
                        // at the top of the method.
                        NextButtonText = _nextButtonCompleteText;
                    }
                    else
                    {
                        CurrentIndex = Tabs.IndexOf(typeof(PersonalInfoTabViewModel));
                    }
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(PersonalInfoTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(AddressInfoTabViewModel));
                }
                else if (CurrentIndex == Tabs.IndexOf(typeof(AddressInfoTabViewModel)))
                {
                    CurrentIndex = Tabs.IndexOf(typeof(PrivacyStatementTabViewModel));
                    // The privacy step is reached here on the non-prefilled path, so the button
                    // switches to "Complete" just as it does on the prefilled path.
                    NextButtonText = _nextButtonCompleteText;
                }
            }
        }

        /// <summary>
        /// Goes to the home page within Go, by navigating using the <see cref="NavigationService"/>.
        /// </summary>
        /// <returns>An awaitable/async task.</returns>
        private async Task OnBackToHome()
        {
            // Clearing the static form data means the next sign-up fetches fresh registration
            // metadata instead of reusing this session's data.
            CurrentFormData = null;
            await UnsubscribeFromTabMessages();
            await UnsubscribeFromAppForegroundMessages();
            await NavigationService.Navigate<HomeSubViewModel>();
        }

        /// <summary>
        /// Awaits the Async <see cref="OnPreviousStep"/>.
        /// </summary>
        private async Task ExecutePreviousButtonClickedCommandAsync()
        {
            await OnPreviousStep();
        }

        /// <summary>
        /// Awaits the Async message.
        /// </summary>
        private Task ExecuteNextButtonClickedCommandAsync()
        {
            // Pressing next does not move the wizard by itself. It only publishes a message naming
            // the current tab type. Movement happens when a TabNavigationMessage with NextStep
            // arrives.
            _mvxMessenger.Publish(new NextButtonClickedMessage(this, Tabs[CurrentIndex]));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles closing the Go signup flow to go back to the Go home page.
        /// </summary>
        ///<returns>An awaitable/async task.</returns>
        private async Task Close()
        {
            // The shared data is cleared and the subscriptions are dropped before closing, so the
            // closed view model no longer handles messages.
            CurrentFormData = null;
            await UnsubscribeFromTabMessages();
            await UnsubscribeFromAppForegroundMessages();
            await NavigationService.Close(this);
        }
        
        /// <summary>
        /// Receives the form data prefilled from the API call to <see cref="IGoRegistrationService.GetRegistrationMetadata"/>.
        /// </summary>
        /// <param name="data">The go form data.</param>
        /// <returns>An async/awaitable result.</returns>
        private Task OnGetRegistrationMetadataSuccess(GoFormData data)
        {
            // The data is stored in the static field, so it is shared with the tab view models and
            // with any later instance of this view model until a close or exit path clears it.
            CurrentFormData = data;
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Receives the <see cref="ServiceStatus"/> of the failed call to <see cref="IGoRegistrationService.GetRegistrationMetadata"/>.
        /// </summary>
        /// <param name="serviceStatus">The service status.</param>
        /// <returns>An async/awaitable result.</returns>
        private async Task OnGetRegistrationMetadataError(ServiceStatus serviceStatus)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IGoRegistrationService.GetRegistrationMetadata));
        }

        /// <summary>
        /// Receives the message that tells it to reset the next button disabled state.
        /// This is used by the recommended job fields to reset the Go signup form becauase when
        /// it inherits from <see cref="BaseUserProfileEditJobFieldsViewModel{T}"/>, the
        /// tab bar pages are still recognized as active, and not loaded by default.
        /// </summary>
        /// <param name="message"></param>
        private void OnChangeNextButtonDisabledStateMessageReceived(ChangeNextButtonDisabledStateMessage message)
        {
            // A sender's request is honoured only when its runtime type is the tab currently
            // shown. Messages from hidden tabs cannot change the button state.
            if (CurrentIndex == Tabs.IndexOf(message.Sender.GetType()))
            {
                IsNextButtonDisabled = message.IsNextButtonDisabled;
            }
        }
    }
}
