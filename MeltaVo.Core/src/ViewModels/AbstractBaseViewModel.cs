/*
 * Base for the app's screen view models. It holds the injected services, lifecycle hooks and
 * commands they share. ViewCreated subscribes to role changes and ViewDestroy unsubscribes, with a
 * flag that keeps the pair balanced. ViewAppeared reports the screen to tracking, except for pages
 * inside a wizard, which OnPageLoadCommand reports instead. Commands are created on first read and
 * cached. Reloads raise LoadingStateChanged on and off around ReloadDataAsync. Service failures
 * are turned into translated messages or actions by ServiceStatus. Subclasses supply the analytics
 * name and may override LoadInitialData, ReloadDataAsync, ExecuteOnVisibilityChangedCommand and
 * OnUserRolesChanged.
 */
using System;
using System.Threading.Tasks;
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using Plugin.Fingerprint;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Account.Services;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Plugins.TutorialOverlay;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.Utils;
using IAccountService = MeltaVo.Core.Services.IAccountService;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;


namespace MeltaVo.Core.ViewModels
{
    /**
     * A base view model that implements:
     *  - Possibility to navigate and show toasts (CustomNavigationService)
     *  - Services (AppInteraction)
     *  - Handling of error messages
     *  - Basic logic for navigation bar
     */
    public abstract class AbstractBaseViewModel : MvxViewModel
    {
        #region Services
        /// <summary>
        /// These properties are set by MvvmCross property injection; Prepare resolves a few of them
        /// again if injection left them null.
        /// </summary>
        [MvxInject]
        public ILanguageService LanguageService { get; set; }

        [MvxInject]
        public ITextService Text { get; set; }

        [MvxInject]
        public IAppInteraction AppInteraction { get; set; }

        [MvxInject]
        public ITutorialOverlay TutorialOverlay { get; set; }

        [MvxInject]
        public IUserProfileService UserProfileService { get; set; }

        [MvxInject]
        public IUserService UserService { get; set; }

        [MvxInject]
        public IAccountService AccountService { get; set; }

        [MvxInject]
        public IGoogleAnalyticsService GoogleAnalyticsService { get; set; }

        [MvxInject]
        public IEnvironmentService EnvironmentService { get; set; }

        [MvxInject]
        public IDeviceInfoService DeviceInfoService { get; set; }

        [MvxInject]
        public IAnalyticsService AnalyticsService { get; set; }

        [MvxInject]
        public IScreenTracker ScreenTracker { get; set; }

        [MvxInject]
        public ICustomNavigationService NavigationService { get; set; }

        [MvxInject]
        public IMvxJsonConverter JsonConverter { get; set; }

        [MvxInject]
        public IServiceErrorHandlingService ServiceErrorHandlingService { get; set; }

        [MvxInject]
        public IAppToastService AppToastService { get; set; }

        /// <summary>
        /// The platform's loading overlay when one is registered, otherwise one that shows nothing.
        /// </summary>
        public MeltaVo.Core.Plugins.Loading.ILoadingManager LoadingManager
        {
            // The manager is resolved only while the field is null, then cached. Assigning null
            // through the setter makes the next read resolve it again.
            get => _loadingManager ??= DependencyUtils.Resolve<MeltaVo.Core.Plugins.Loading.ILoadingManager>() ?? new MeltaVo.Core.Plugins.Loading.LoadingManager();
            set => _loadingManager = value;
        }

        /// <summary>
        /// The app's navigation service under its MvvmCross interface.
        /// </summary>
        public MvvmCross.Navigation.IMvxNavigationService MvxNavigationService => NavigationService;
        #endregion

        #region Fields
        private MeltaVo.Core.Plugins.Loading.ILoadingManager _loadingManager;
        private IMvxAsyncCommand _backCommand;
        private IMvxAsyncCommand _reloadCommand;
        /// <summary>
        /// Records whether OnRoleSetChanged is attached, so repeated ViewCreated calls subscribe
        /// only once and ViewDestroy detaches only what was attached.
        /// </summary>
        bool mIsListeningForRoleChanges = false;
        private IMvxAsyncCommand<bool> _onVisibilityChangedCommand;
        private IMvxAsyncCommand _onPageLoadCommand;
        #endregion

        /// <summary>
        /// Stays true until the first ViewAppeared.
        /// </summary>
        protected AbstractBaseViewModel()
        {
            IsNewViewModel = true;
        }

        /// <summary>
        /// True only for a BaseSubViewModel whose Parent type is one of the two wizard-presenting
        /// base types or derives from one.
        /// </summary>
        public bool IsInViewPager
        {
            get
            {
                if(this is BaseSubViewModel baseSubVieww)
                {
                    var parentType = baseSubVieww.Parent;
                    // A sub view model without a parent is treated as a standalone page.
                    if (parentType == null) return false;

                    var baseWizardPresentingViewModel = typeof(BaseWizardPresentingViewModel);
                    var baseWizardPresentingSubViewModel = typeof(BaseWizardPresentingSubViewModel);

                    // IsSubclassOf is false for the type itself, so the exact matches are tested
                    // separately.
                    if (parentType == baseWizardPresentingViewModel || 
                        parentType == baseWizardPresentingSubViewModel || 
                        System.Reflection.IntrospectionExtensions.GetTypeInfo(parentType).IsSubclassOf(baseWizardPresentingViewModel) ||
                        System.Reflection.IntrospectionExtensions.GetTypeInfo(parentType).IsSubclassOf(baseWizardPresentingSubViewModel)) return true;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Fills in six services from the container when injection did not set them. Other injected
        /// services are not filled in, which is why ScreenTracker is read with ?. elsewhere.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            if (AnalyticsService == null)
            {
                AnalyticsService = DependencyUtils.Resolve<IAnalyticsService>();
            }
            if(EnvironmentService == null)
            {
                EnvironmentService = DependencyUtils.Resolve<IEnvironmentService>();
            }

            if(LanguageService == null)
            {
                LanguageService = DependencyUtils.Resolve<ILanguageService>();
            }

            if(UserService == null)
            {
                UserService = DependencyUtils.Resolve<IUserService>();
            }

            if (UserProfileService == null)
            {
                UserProfileService = DependencyUtils.Resolve<IUserProfileService>();
            }

            if (AppToastService == null)
            {
                AppToastService = DependencyUtils.Resolve<IAppToastService>();
            }
        }

        /// <summary>
        /// Gets the analytics component name.
        /// Must be overridden by subclasses
        /// </summary>
        /// <returns>The analytics component name.</returns>
        public abstract string GetAnalyticsComponentName();

        /// <summary>
        /// Set while the token-expired prompt is shown, so it is not shown twice.
        /// </summary>
        public static bool IsTokenExpiredVisible { get; set; }

        /// <summary>
        /// Reports that loading the page's data failed, with the failure status as label.
        /// </summary>
        protected void SendAnalyticsForReloadError(ServiceStatus status)
        {
            // With a component name "Home" and status NoInternet, this sends "Home_reload_error"
            // with the label "NoInternet".
            AnalyticsService?.Send(GetAnalyticsComponentName() + "_reload_error",
                new MeltaVo.Core.Model.Analytics.AnalyticsOverrideDictionary { { "override.label", status.ToString() } });
        }

        public override void ViewCreated()
        {
            base.ViewCreated();

            // Without this guard, each extra ViewCreated would add another handler, and
            // OnUserRolesChanged would run once per handler for every change.
            if (mIsListeningForRoleChanges == false)
            {
                UserService.OnRoleSetChanged += OnRoleSetChanged;
                mIsListeningForRoleChanges = true;
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // After the first appearance IsNewViewModel stays false for the rest of the object's
            // life.
            IsNewViewModel = false;

            // Wizard pages are skipped here because the wizard reports them through
            // WizardPageAppeared when the page loads.
            if (!IsInViewPager)
            {
                ScreenTracker?.ScreenAppeared(this);
            }
        }

        public bool IsNewViewModel { get; private set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            // The UserService null check lets teardown go ahead even if the service was cleared
            // after subscribing.
            if (mIsListeningForRoleChanges == true)
            {
                if (UserService != null)
                {
                    UserService.OnRoleSetChanged -= OnRoleSetChanged;
                }

                mIsListeningForRoleChanges = false;
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Subclasses load their data here, after the base initialization has completed.
            await LoadInitialData();
        }

        protected virtual async Task LoadInitialData()
        {
            // The default does nothing apart from a 1 ms delay.
            await Task.Delay(1);
        }

        #region Back Command logic
        public IMvxAsyncCommand BackCommand
        {
            get
            {
                // Created once and cached, so every binding gets the same command instance.
                return _backCommand ?? (_backCommand = new MvxAsyncCommand(ExecuteBackCommand));
            }
        }

        protected virtual async Task ExecuteBackCommand()
        {
            // Closes this view model through the app's navigation service.
            await NavigationService.Close(this);
        }
        #endregion

        #region Reload Command logic
        public IMvxAsyncCommand ReloadCommand
        {
            get
            {
                return _reloadCommand ?? (_reloadCommand = new MvxAsyncCommand(ExecuteReloadCommand));
            }
        }

        /// <summary>
        /// The loading state is switched back off even when ReloadDataAsync throws.
        /// </summary>
        private async Task ExecuteReloadCommand()
        {
            // Subscribers see true before the reload starts and false after it ends, whether the
            // reload succeeds or throws.
            ToggleLoadingState(true);
            try
            {
                await ReloadDataAsync();
            }
            finally
            {
                ToggleLoadingState(false);
            }
        }

        protected virtual async Task ReloadDataAsync()
        {
            await Task.CompletedTask;
        }
        #endregion

        #region On Visibility Changed Command logic
        public IMvxAsyncCommand<bool> OnVisibilityChangedCommand
        {
            get
            {
                // Created once and cached; the bool argument is the new visibility.
                return _onVisibilityChangedCommand ?? (_onVisibilityChangedCommand = new MvxAsyncCommand<bool>(async (visible) => await ExecuteOnVisibilityChangedCommandAsync(visible)));
            }
        }

        protected virtual async Task ExecuteOnVisibilityChangedCommandAsync(bool visible)
        {
            // The synchronous hook runs on a thread-pool thread, so overrides that touch the UI
            // have to switch back to the main thread themselves.
            await Task.Run(() => ExecuteOnVisibilityChangedCommand(visible));
        }

        protected virtual void ExecuteOnVisibilityChangedCommand(bool visible)
        {
        }
        #endregion

        #region On Page Load Command logic
        public IMvxAsyncCommand OnPageLoadCommand
        {
            get
            {
                return _onPageLoadCommand ?? (_onPageLoadCommand = MvxUtils.CreateAsyncCommand(ExecuteOnPageLoadCommand));
            }
        }

        /// <summary>
        /// Only the two wizard-presenting view model kinds report a page; for any other view model
        /// the command does nothing.
        /// </summary>
        private void ExecuteOnPageLoadCommand()
        {
            // In viewpager/wizard, we need to track the page being loaded
            if(this is BaseWizardPresentingViewModel basePresentingViewModel)
            {
                // Get the childmodel of the current position
                var childViewModel = basePresentingViewModel.ViewModelAt(basePresentingViewModel.CurrentPosition) as AbstractBaseViewModel;
                if (childViewModel != null)
                    ScreenTracker?.WizardPageAppeared(this, childViewModel);
            }
            else if (this is BaseWizardPresentingSubViewModel subViewModel)
            {
                // Get the childmodel of the current position
                var currentTab = subViewModel.CurrentTab;
                if (currentTab != null)
                    ScreenTracker?.WizardPageAppeared(this, currentTab);
            }
        }
        #endregion

        #region LoadingState
        /// <summary>
        /// Raised only by ToggleLoadingState, with the requested flag in the event args.
        /// </summary>
        public event EventHandler<LoadingStateChangedArgs> LoadingStateChanged;
        #endregion

        /// <summary>
        /// Users who are not fully registered are not navigated anywhere.
        /// </summary>
        protected async Task NavigateToTokenExpiredView()
        {
            // Check whether we have a registered user
            if (UserService.HasFullyRegisteredUser())
                await NavigationService.OpenTokenExpiredPage();
        }

        protected async Task<bool> CheckFingerPrintAvailable()
        {
            bool finger = false;
            // Any exception from the availability check is logged, and the method returns false.
            try
            {
                finger = await CrossFingerprint.Current.IsAvailableAsync(false);
            }
            catch(Exception e)
            {
                LogTrace.TaggedTrace(nameof(AbstractBaseViewModel), nameof(CheckFingerPrintAvailable) + ": ", e);
            }

            return finger;
        }

        public void ToggleLoadingState(bool loading)
        {
            // If nothing has subscribed, the call does nothing.
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedArgs(loading));
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or catch its exceptions. It returns
        /// at the first await, and the toast comes later.
        /// </summary>
        protected async void ShowWebPage(string webPage)
        {
            // A null or empty address is ignored without any message.
            if (string.IsNullOrEmpty(webPage))
                return;

            var success = await BrowserUtils.OpenAsync(webPage, null);
            if (!success)
            {
                // A general error toast is shown when the browser could not be opened.
                await AppToastService.ShowToastForGeneralError(ScreenTracker.CurrentViewModelAnalyticsComponentName(), nameof(ShowWebPage));
            }
        }

        #region Translated messages
        /// <summary>
        /// Each translated text is formatted on every read rather than stored in a field.
        /// </summary>
        public string TranslatedLeaveAppQuestionMessage => Text.Format(MeltaVo.Core.Messages.Messages.actions_leaveapp_question_message);
        public string TranslatedLeaveAppOptionMessage => Text.Format(MeltaVo.Core.Messages.Messages.actions_leaveapp_message);
        public string TranslatedGeneralErrorMessage => Text.Format(MeltaVo.Core.Messages.Messages.service_generalerror_message);
        public string TranslatedSessionExpiredMessage => Text.Format(MeltaVo.Core.Messages.Messages.service_sessionexpired_message);
        public string TranslatedNoInternetMessage => Text.Format(MeltaVo.Core.Messages.Messages.service_nointernet_message);
        public string TranslatedServiceUnavailableMessage => Text.Format(MeltaVo.Core.Messages.Messages.service_serviceunavailable_message);
        public string TranslatedWrongCredentialsTitle => Text.Format(Messages.Messages.service_wrongcredentials_title, TextType.Title);
        public string TranslatedWrongCredentialsMessage => Text.Format(Messages.Messages.service_wrongcredentials_message, TextType.Body);
        public string TranslatedNewVersionRequiredMessage => Text.Format(MeltaVo.Core.Messages.Messages.service_newversionrequired_message);
        public string TranslatedPasswordExpiredMessage => Text.Format(MeltaVo.Core.Messages.Messages.service_passwordexpired_message);
        public string TranslatedAccountLockedMessage => Text.Format(MeltaVo.Core.Messages.Messages.service_accountlocked_message);
        public string TranslatedAccountNotActivatedMessage => Text.Format(MeltaVo.Core.Messages.Messages.service_accountnotactivated_message);
        public string TranslatedNewPasswordRequestedMessage => Text.Format(MeltaVo.Core.Messages.Messages.service_newpasswordrequested_message);
        #endregion

        #region Translated button titles
        public string StrApply => Text.Format(MeltaVo.Core.Messages.Messages.actions_apply_message);
        public string StrClose => Text.Format(MeltaVo.Core.Messages.Messages.actions_close_message);
        public string StrReset => Text.Format(MeltaVo.Core.Messages.Messages.actions_reset_message);
        public string StrBack => Text.Format(MeltaVo.Core.Messages.Messages.actions_back_message);
        public string StrOk => Text.Format(MeltaVo.Core.Messages.Messages.actions_ok_message);
        public string StrAgain => Text.Format(MeltaVo.Core.Messages.Messages.actions_again_message);
        public string StrCancel => Text.Format(MeltaVo.Core.Messages.Messages.actions_cancel_message);
        public string StrSave => Text.Format(MeltaVo.Core.Messages.Messages.actions_save_message);
        public string StrDelete => Text.Format(MeltaVo.Core.Messages.Messages.actions_delete_message);
        #endregion

        /// <summary>
        /// Handles the service status returned by a service method and shows an errormessage and or performs the needed actions.
        /// </summary>
        public virtual async Task HandleErrorServiceResponse(ServiceStatus status)
        {
            // Credential errors open a dialog with a retry option, and a locked account gets a
            // message box. An invalid token leads to the token-expired page instead of a message.
            // The other known statuses show a short popup, and any status not listed falls back to
            // the general error text.
            switch (status)
            {
                case ServiceStatus.WrongCredentials:
                    HandleCredentialsError(TranslatedWrongCredentialsTitle, TranslatedWrongCredentialsMessage);
                    break;
                case ServiceStatus.PasswordExpired:
                    HandleCredentialsError(string.Empty, TranslatedPasswordExpiredMessage);
                    break;
                case ServiceStatus.NoInternet:
                    AppInteraction.PopTextShort(TranslatedNoInternetMessage);
                    break;
                case ServiceStatus.AccountLocked:
                    AppInteraction.ShowMessage(null, TranslatedAccountLockedMessage);
                    break;
                case ServiceStatus.NotActivated:
                    AppInteraction.PopTextShort(TranslatedAccountNotActivatedMessage);
                    break;
                case ServiceStatus.RequestedNewPassword:
                    AppInteraction.PopTextShort(TranslatedNewPasswordRequestedMessage);
                    break;
                case ServiceStatus.NewVersionRequired:
                    AppInteraction.PopTextShort(TranslatedNewVersionRequiredMessage);
                    break;
                case ServiceStatus.InvalidToken:
                    await NavigateToTokenExpiredView();
                    break;
                case ServiceStatus.ServiceUnavailable:
                    AppInteraction.PopTextShort(TranslatedServiceUnavailableMessage);
                    break;
                default:
                    AppInteraction.PopTextShort(TranslatedGeneralErrorMessage);
                    break;
            }
        }

        protected async Task HideOverlayLoaderAndHandleServiceError(ServiceStatus status)
        {
            // Only forwards to HandleErrorServiceResponse.
            await HandleErrorServiceResponse(status);
        }

        protected string GetTranslatedErrorMessage(ServiceStatus status)
        {
            // Same mapping as HandleErrorServiceResponse, but it returns the text for the caller
            // to show. An invalid token gives the session-expired text here instead of navigating.
            switch (status)
            {
                case ServiceStatus.WrongCredentials:
                   return TranslatedWrongCredentialsMessage;
                case ServiceStatus.PasswordExpired:
                    return TranslatedPasswordExpiredMessage;
                case ServiceStatus.NoInternet:
                    return TranslatedNoInternetMessage;
                case ServiceStatus.AccountLocked:
                    return TranslatedAccountLockedMessage;
                case ServiceStatus.NotActivated:
                    return TranslatedAccountNotActivatedMessage;
                case ServiceStatus.RequestedNewPassword:
                    return TranslatedNewPasswordRequestedMessage;
                case ServiceStatus.NewVersionRequired:
                    return TranslatedNewVersionRequiredMessage;
                case ServiceStatus.InvalidToken:
                    return TranslatedSessionExpiredMessage;
                case ServiceStatus.ServiceUnavailable:
                    return TranslatedServiceUnavailableMessage;
                default:
                    return TranslatedGeneralErrorMessage;
            }
        }

        void HandleCredentialsError(string title, string message)
        {
            // The dialog offers a single option, labelled with the "again" text.
            var option = new MessageOption(StrAgain);
            AppInteraction.ShowActionBox(title, message, option);
        }
        
        void OnRoleSetChanged(object sender, EventArgs e)
        {
            // Forwards the UserService event to the virtual hook so subclasses do not have to
            // subscribe themselves.
            OnUserRolesChanged();
        }

        /// <summary>
        /// Runs on each role-set change while the view is alive; the default does nothing.
        /// </summary>
        protected virtual void OnUserRolesChanged()
        {

        }
    }

    #region EventArgs
    /// <summary>
    /// Carries the loading flag passed to ToggleLoadingState.
    /// </summary>
    public class LoadingStateChangedArgs : EventArgs
    {
        public LoadingStateChangedArgs(bool loading)
        {
            IsLoading = loading;
        }

        public bool IsLoading { get; private set; }
    }
    #endregion
}
