/*
 * Runs the first-time setup wizard, built from up to three steps: a login step (left out when the
 * parameters say the user is already logged on), a PIN setup step, and a fingerprint step added
 * only when fingerprint support is detected. Each step gets this type as Parent and reports
 * completion with a SubViewModelFinishedMessage. The handler dispatches on the sender's type, and
 * after PIN setup it completes registration and forces a sync before advancing. Completing the
 * last step calls OnFinish, which goes to GoWizardViewModel for a Go-apply flow user without the
 * Go role and to a clean MainViewModel otherwise, then closes this wizard. Pressing back at
 * position 1 unregisters the user before stepping back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.SubViewModels.Security.Authentication.Account;
using MeltaVo.Core.SubViewModels.Security.Setup;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go;
using MeltaVo.Core.ViewModels.Main;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;


namespace MeltaVo.Core.ViewModels.SetupWizard
{
    [AllowedUserRole(UserRole.All)]
    public class SetupWizardViewModel :
        BaseWizardPresentingViewModel,
        IMvxViewModel<SetupWizardViewModelParameters>,
        IMvxViewModel
    {
        /// <summary>
        /// Bundle key marking saved state as coming from this wizard; the stored value is "True".
        /// </summary>
        private const string StateKeyIsWizard = "__IsWizard_Setup";

        private const string TranslationKeyPincode = "pincode.registration.pincode.message";
        private const string TranslationKeyPincodePopup = "pincode.registration.why.message";

        private MvxSubscriptionToken finishToken;

        public const string AnalyticsComponentName = "setupwizard";

        /// <summary>
        /// Expression-bodied, so every read creates a new command instance.
        /// </summary>
        public IMvxCommand BackPressedCommand => new MvxAsyncCommand(ExecuteBackPressedCommandAsync);

        private bool mIsLoggedOn;
        public bool IsLoggedOn
        {
            get { return mIsLoggedOn; }
            private set
            {
                mIsLoggedOn = value;
                RaisePropertyChanged(() => IsLoggedOn);
            }
        }

        public override void Prepare()
        {
            base.Prepare();

            // ensure the labels are accurately displayed on cold loading
            TranslatedPincodeLabel = Text.Get(TranslationKeyPincode);
            // Labels are loaded directly here because the language-change handler is not attached
            // until ViewCreated.
            TranslatedWhyPincodeLabel = Text.Get(TranslationKeyPincodePopup);
        }

        /// <summary>
        /// Writes the backing fields directly, so no property change is raised. Null parameters
        /// keep both flags false, which means the login step is included and OnFinish goes straight
        /// to MainViewModel.
        /// </summary>
        public void Prepare(SetupWizardViewModelParameters parameterObject)
        {
            if (parameterObject != null)
            {
                mIsLoggedOn = parameterObject.IsLoggedOn;
                mContinueWithGoApplyFlow = parameterObject.ContinueWithGoApplyFlow;
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();

            ListeningForLanguageUpdates(true);
            EnsureSubribedToStepMessages();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            ListeningForLanguageUpdates(false);
            EnsureUnSubscribedFromStepMessages();
        }

        // OVERRIDE

        public override string ScreenTitle { get { return String.Empty; } }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        private bool mCanNavigationWithSwipe = false;
        public bool CanSwipeForNavigation
        {
            get { return mCanNavigationWithSwipe; }
            private set
            {
                mCanNavigationWithSwipe = value;
                RaisePropertyChanged(() => CanSwipeForNavigation);
            }
        }

        public override async void OnFinish()
        {
            // onfinish can be called
            // - for cold/warm loading when a set completed state is loaded
            // - for when a set step has just been completed
            EnsureUnSubscribedFromStepMessages();

            // Example: ContinueWithGoApplyFlow true and roles without Go leads to
            // GoWizardViewModel with argument true; roles containing Go, or the flag false, lead
            // to MainViewModel.
            if (mContinueWithGoApplyFlow)
            {
                var userRoles = await DependencyUtils.Resolve<IUserService>().GetCurrentUserRolesAsync();

                if (!userRoles.Contains(UserRole.Go))
                {
                    await DependencyUtils.Resolve<ISecuredNavigator>().NavigateToCleanViewModel<GoWizardViewModel, bool>(true);
                }
                else
                {
                    await DependencyUtils.Resolve<ISecuredNavigator>().NavigateToCleanViewModel<MainViewModel>();
                }
            }
            else
            {
                await DependencyUtils.Resolve<ISecuredNavigator>().NavigateToCleanViewModel<MainViewModel>();
            }

            // This wizard is closed after the new clean view model has been navigated to.
            await MvxNavigationService.Close(this);
        }

        /// <summary>
        /// Step indices depend on the login flag and fingerprint support: a logged-out user with
        /// fingerprint gets login 0, PIN 1 and fingerprint 2; a logged-on user without fingerprint
        /// gets only PIN 0.
        /// </summary>
        protected override async Task<List<IMvxWizardSubViewModel>> InitWizardViewModels()
        {
            List<IMvxWizardSubViewModel> items = new List<IMvxWizardSubViewModel>();
            IMvxViewModelLoader loader = DependencyUtils.Resolve<IMvxViewModelLoader>();

            if (!mIsLoggedOn)
            {
                LoginWizardSubViewModel registrationViewModel =
                    loader.LoadViewModel(MvxViewModelRequest<LoginWizardSubViewModel>.GetDefaultRequest(),
                                         null) as LoginWizardSubViewModel;
                // The finish handler only accepts messages whose parent is
                // typeof(SetupWizardViewModel), so every step is tagged with it.
                registrationViewModel.Parent = GetType();
                items.Add(registrationViewModel);
            }

            PincodeSetupWizardSubViewModel pincodeViewModel =
                loader.LoadViewModel(MvxViewModelRequest<PincodeSetupWizardSubViewModel>.GetDefaultRequest(),
                                     null) as PincodeSetupWizardSubViewModel;
            pincodeViewModel.Parent = GetType();
            items.Add(pincodeViewModel);

            bool isFingerPrintAvailable = await CheckFingerPrintAvailable();
            if (isFingerPrintAvailable)
            {
                TouchIDWizardSubViewModel touchIDViewModel =
                    loader.LoadViewModel(MvxViewModelRequest<TouchIDWizardSubViewModel>.GetDefaultRequest(),
                                         null) as TouchIDWizardSubViewModel;
                touchIDViewModel.Parent = GetType();
                items.Add(touchIDViewModel);
                // Set only when the fingerprint step is added and never set back to false here.
                IsFingerPrintAvailable = true;
            }

            return items;
        }

        /// <summary>
        /// Uses `as` casts, so subclasses of the step types also match. The checks run in order
        /// (login, PIN, fingerprint), and the first match returns.
        /// </summary>
        private async void OnReceivedFinishMessage(SubViewModelFinishedMessage msg)
        {
            if (msg == null || msg.GetParent() != typeof (SetupWizardViewModel))
            {
                return;
            }

            object senderObject = msg.Sender;

            LoginWizardSubViewModel loginViewModel = senderObject as LoginWizardSubViewModel;
            if (loginViewModel != null)
            {
                HandleProceedRegistration(loginViewModel);
                return;
            }

            PincodeSetupWizardSubViewModel pincodeViewModel = senderObject as PincodeSetupWizardSubViewModel;
            if (pincodeViewModel != null)
            {
                await HandleProceedPincode(pincodeViewModel);
                return;
            }

            TouchIDWizardSubViewModel touchIdViewModel = senderObject as TouchIDWizardSubViewModel;
            if (touchIdViewModel != null)
            {
                HandleProceedTouchID(touchIdViewModel);
            }
        }

        private void HandleProceedTouchID(TouchIDWizardSubViewModel sender)
        {
            HandleProceed(sender);
        }

        private async Task HandleProceedPincode(PincodeSetupWizardSubViewModel sender)
        {
            // The overlay covers registration completion and the awaited forced sync, and is
            // hidden before the wizard advances.
            LoadingManager.ShowOverlayLoader();

            UserService.UserRegistrationFinished();

            DependencyUtils.Resolve<ISecuredNavigator>().OnUserRegistered();
            await DependencyUtils.Resolve<IPullSyncTimerManager>().ForceSync();

            LoadingManager.HideOverlayLoader();
            HandleProceed(sender);
        }

        private void HandleProceedRegistration(LoginWizardSubViewModel sender)
        {
            HandleProceed(sender);
        }

        /// <summary>
        /// Example with three steps: the PIN step at index 1 finishing while CurrentPosition is 1
        /// proceeds; the fingerprint step at index 2 equals StepCount - 1 and finishes the wizard;
        /// a step at index 1 finishing while CurrentPosition is 2 is ignored.
        /// </summary>
        private void HandleProceed(object sender)
        {
            int senderPosition = WizardPosition(sender);

            if (CurrentPosition > senderPosition)
            {
                // ignore, don't try to go back to in progress sets
            }
            // proceed in this wizard
            else if (senderPosition == (StepCount - 1))
            {
                OnFinish();
            }
            else
            {
                Proceed(0);
            }
        }

        protected override void OnStepStarted(int step)
        {
            // Swiping is allowed on steps 0 and 1 and disabled from step 2 onward.
            CanSwipeForNavigation = (step < 2);
        }

        // PIN INFO

        private string mTranslatedPincodeLabel = String.Empty;
        public string TranslatedPincodeLabel
        {
            get { return mTranslatedPincodeLabel; }
            private set
            {
                mTranslatedPincodeLabel = value;
                RaisePropertyChanged(() => TranslatedPincodeLabel);
            }
        }

        private string mWhyPincodeLabelText = String.Empty;
        public string TranslatedWhyPincodeLabel
        {
            get { return mWhyPincodeLabelText; }
            private set
            {
                mWhyPincodeLabelText = value;
                RaisePropertyChanged(() => TranslatedWhyPincodeLabel);
            }
        }

        private bool mContinueWithGoApplyFlow = false;

        // LANGUAGE

        private void ListeningForLanguageUpdates(bool start)
        {
            if (LanguageService == null)
            {
                return;
            }

            if (start)
            {
                LanguageService.LanguageChanged += OnLanguageChanged;
            }
            else
            {
                LanguageService.LanguageChanged -= OnLanguageChanged;
            }
        }

        private void OnLanguageChanged(object sender, LanguageChangedEventArgs args)
        {
            TranslatedPincodeLabel = Text.Get(TranslationKeyPincode);
            TranslatedWhyPincodeLabel = Text.Get(TranslationKeyPincodePopup);

            // Labels update even before the steps exist; the loop runs only once GetWizardItems
            // returns a list.
            if (GetWizardItems() == null)
            {
                return;
            }

            foreach (IMvxWizardSubViewModel viewModel in GetWizardItems())
            {
                ITranslatedViewModel translatedViewModel = viewModel as ITranslatedViewModel;
                if (translatedViewModel != null)
                {
                    translatedViewModel.LoadTranslations();
                }
            }
        }

        // STEP SETUP MESSAGES

        private bool subscribedForStepMessages = false;
        public void EnsureSubribedToStepMessages()
        {
            if (!subscribedForStepMessages)
            {
                // A single subscription is made however often this is called, until
                // EnsureUnSubscribedFromStepMessages clears the flag.
                finishToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelFinishedMessage>(OnReceivedFinishMessage);

                subscribedForStepMessages = true;
            }
        }

        private void EnsureUnSubscribedFromStepMessages()
        {
            RemoveStepFinishToken();

            // Clearing the flag allows ViewCreated or ReloadFromBundle to subscribe again later.
            subscribedForStepMessages = false;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Data.Add(StateKeyIsWizard, true.ToString());
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // Subscribing before the base restores the wizard puts the handler in place for
            // anything that restore triggers.
            EnsureSubribedToStepMessages();
            base.ReloadFromBundle(state);
        }

        private void RemoveStepFinishToken()
        {
            if (finishToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()
                               ?.Unsubscribe<SubViewModelFinishedMessage>(finishToken);
                // Disposed only after the messenger has been told to drop it.
                finishToken.Dispose();
            }
        }

        private bool mIsFingerprintAvailable = false;
        public bool IsFingerPrintAvailable
        {
            get { return mIsFingerprintAvailable; }
            // Unlike the other properties, this setter raises no change notification.
            private set
            {
                mIsFingerprintAvailable = value;
            }
        }

        private async Task ExecuteBackPressedCommandAsync()
        {
            // Position 1 is the PIN step when the login step is included. At that position the
            // user is unregistered before moving back; every other position uses the base back
            // command directly.
            if (CurrentPosition == 1)
            {
                LoadingManager.ShowOverlayLoader();

                ToggleLoadingState(true);
                // NavigateBackAsync runs on success and HandleErrorAsync on failure; both clear
                // the loading state and the overlay that were set just above.
                await UserService.UnregisterUserAsync(NavigateBackAsync, HandleErrorAsync);
            }
            else
            {
                await BackCommand?.ExecuteAsync();
            }
        }

        private async Task NavigateBackAsync()
        {
            ToggleLoadingState(false);
            LoadingManager.HideOverlayLoader();
            await BackCommand?.ExecuteAsync();
        }

        private async Task HandleErrorAsync(ServiceStatus status)
        {
            ToggleLoadingState(false);

            LoadingManager.HideOverlayLoader();

            // After the loading UI is cleared, the failed status goes to the shared error response
            // handling, and the wizard stays on its current step.
            await HandleErrorServiceResponse(status);
        }
    }

    /// <summary>
    /// Passed to Prepare(SetupWizardViewModelParameters); IsLoggedOn removes the login step and
    /// ContinueWithGoApplyFlow enables the Go role check in OnFinish.
    /// </summary>
    public class SetupWizardViewModelParameters
    {
        public bool IsLoggedOn { get; set; }

        public bool ContinueWithGoApplyFlow { get; set; }
    }
}
