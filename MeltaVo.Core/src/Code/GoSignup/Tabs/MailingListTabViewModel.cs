/*
 * A signup tab where the user chooses whether to join a mailing list and, when opted in, enters an
 * e-mail address. Changes to the e-mail or the opt-in switch publish the Next button's enabled
 * state through the messenger, and leaving the e-mail field validates it and colors the field.
 * While the view is shown, the tab listens for Next-button clicks aimed at its own type. A valid
 * opted-in e-mail is copied into the shared form data and sent to the registration service, whose
 * success callback opens the result screen; an opt-out opens that screen directly. The e-mail and
 * the opt-in choice are saved to and restored from the state bundle.
 */
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Core.Code.GoSignup.Tabs.Messages;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.GoSignup.Tabs
{
    /// <summary>
    /// Reads and writes the static GoSignupTabBarViewModel.CurrentFormData shared with the other
    /// tabs; every check here that depends on it treats a null form as not ready and keeps Next
    /// disabled.
    /// </summary>
    public class MailingListTabViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IGoRegistrationService _goRegistrationService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Starts opted in, so a fresh tab is held to the e-mail check in IsButtonEnabled until the
        /// user opts out.
        /// </summary>
        private bool _allowMailing = true;

        private string _currentEmail;
        private InputFieldContentState _emailInputFieldContentState;
        private InputFieldInteractionState _emailInputFieldInteractionState;
        private MvxNotifyTask _loaderTask;

        /// <summary>
        /// Non-null only while subscribed; the null checks in SubscribeToTabBarMessages and
        /// UnsubscribeFromTabBarMessages keep at most one subscription across repeated appear and
        /// disappear calls.
        /// </summary>
        private MvxSubscriptionToken _tokenNextButtonClicked;

        public static string AnalyticsComponentName => ScreenAnalytics.MailingListResultGoRegistration;

        public string BodyText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_mailingList_body, TextType.Body);
        public string EmailErrorText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_mailingList_input_error_invalid_label, TextType.Label);

        public string AllowToMailText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_mailingList_selector_label, TextType.Label);
        public string EmailHintText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_mailingList_input_placeholder_label, TextType.Label);

        public bool AllowMailing
        {
            get => _allowMailing;
            // SetProperty runs the callback only when the value actually changes, so toggling
            // republishes the button state but reassigning the same value does not.
            set => SetProperty(ref _allowMailing, value, () => { UpdateNextButtonDisabledState(); });
        }

        public string CurrentEmail
        {
            get => _currentEmail;
            set
            {
                SetProperty(ref _currentEmail, value, () => UpdateNextButtonDisabledState());

                // Any non-empty text turns AllowMailing back on, so typing an e-mail after opting
                // out re-opts the user in.
                if (!string.IsNullOrEmpty(CurrentEmail))
                {
                    AllowMailing = true;
                }
            }
        }

        public InputFieldContentState EmailInputFieldContentState
        {
            get => _emailInputFieldContentState;
            set => SetProperty(ref _emailInputFieldContentState, value);
        }

        public InputFieldInteractionState EmailInputFieldInteractionState
        {
            get => _emailInputFieldInteractionState;
            set
            {
                // The field is assigned directly rather than through SetProperty, so the Editing
                // and NotEditing side effects below run even when the value is unchanged; the
                // change notification is raised only after them.
                _emailInputFieldInteractionState = value;

                if (EmailInputFieldInteractionState == InputFieldInteractionState.Editing)
                {
                    // Clears any Error or Success styling while the user is typing.
                    EmailInputFieldContentState = InputFieldContentState.Normal;
                }

                if (EmailInputFieldInteractionState == InputFieldInteractionState.NotEditing)
                {
                    // The result is discarded because IsValidEmail itself publishes the button
                    // state and, for an opted-in e-mail, sets the field's content state.
                    IsValidEmail();
                }

                RaisePropertyChanged(() => EmailInputFieldInteractionState);
            }
        }

        public MailingListTabViewModel(IMvxMessenger mvxMessenger,
                                       IGoRegistrationService goRegistrationService,
                                       IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _goRegistrationService = goRegistrationService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override void TabAppeared()
        {
            base.TabAppeared();

            if (GoSignupTabBarViewModel.CurrentFormData != null)
            {
                // Prefills only an empty field, so a typed or restored e-mail is not overwritten
                // when the tab is shown again; a non-empty prefill also forces AllowMailing to
                // true through the setter.
                if (string.IsNullOrEmpty(CurrentEmail))
                {
                    CurrentEmail = GoSignupTabBarViewModel.CurrentFormData.EmailForMailListSubscription;
                }
            }

            // Runs unconditionally because the e-mail setter, and with it the button update, is
            // skipped when nothing is prefilled.
            UpdateNextButtonDisabledState();
        }

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // Pairs with UnsubscribeFromTabBarMessages in ViewDisappeared, so Next clicks are
            // handled only while the view is visible.
            await SubscribeToTabBarMessages();
        }

        public override void ViewDisappeared()
        {
            UnsubscribeFromTabBarMessages();

            base.ViewDisappeared();
        }

        private Task SubscribeToTabBarMessages()
        {
            if (_tokenNextButtonClicked == null)
            {
                _tokenNextButtonClicked = _mvxMessenger.Subscribe<NextButtonClickedMessage>(OnNextButtonClickedMessageReceived);
            }

            return Task.CompletedTask;
        }

        private Task UnsubscribeFromTabBarMessages()
        {
            if (_tokenNextButtonClicked != null)
            {
                _mvxMessenger.Unsubscribe<NextButtonClickedMessage>(_tokenNextButtonClicked);
                _tokenNextButtonClicked = null;
            }

            return Task.CompletedTask;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(AllowMailing), AllowMailing);
            SaveStateToBundle(bundle, nameof(CurrentEmail), CurrentEmail);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // The e-mail is restored before mailing because a non-empty restored e-mail forces
            // AllowMailing back to true, which would otherwise undo a saved opt-out.
            CurrentEmail = ReloadFromBundle(state, nameof(CurrentEmail), CurrentEmail);
            AllowMailing = ReloadFromBundle(state, nameof(AllowMailing), AllowMailing);
        }

        private async void OnNextButtonClickedMessageReceived(NextButtonClickedMessage message)
        {
            // Every tab receives the same NextButtonClickedMessage; comparing ForTabType with the
            // runtime type makes only the targeted tab respond.
            if (message.ForTabType != GetType()) return;

            if (AllowMailing)
            {
                if (IsValidEmail())
                {
                    // Stores the e-mail before the call because the service receives the whole
                    // form object rather than the address alone.
                    GoSignupTabBarViewModel.CurrentFormData.EmailForMailListSubscription = CurrentEmail;

                    // Wrapping the call in MvxNotifyTask exposes it through LoaderTask for
                    // binding; the service reports its outcome through the two callbacks instead
                    // of a return value.
                    LoaderTask = MvxNotifyTask.Create(async () =>
                    {
                        await _goRegistrationService.SubscribeUserToMailList(GoSignupTabBarViewModel.CurrentFormData,
                                                                             OnSubscribeUserToMailListSuccess,
                                                                             OnSubscribeUserToMailListError);
                    });
                }
                else
                {
                    // Marks the field as invalid and stays on the tab without calling the service.
                    EmailInputFieldContentState = InputFieldContentState.Error;
                }
            }
            else
            {
                // Opted out, so no service call is made and the result screen receives
                // AllowMailing, which is false on this path.
                await NavigationService.Navigate<MailingListResultViewModel, MailingListNavigationParameter>(new MailingListNavigationParameter(AllowMailing));
            }
        }

        private async Task OnSubscribeUserToMailListSuccess()
        {
            // Reached only from the opted-in branch, so the parameter carries true.
            await NavigationService.Navigate<MailingListResultViewModel, MailingListNavigationParameter>(new MailingListNavigationParameter(AllowMailing));
        }

        private async Task OnSubscribeUserToMailListError(ServiceStatus serviceStatus)
        {
            // Hands the failed status to the shared error service, labelled with the service
            // method's name; no navigation happens on this path.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_goRegistrationService.SubscribeUserToMailList));
        }

        private void UpdateNextButtonDisabledState()
        {
            _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, isNextButtonDisabled: !IsButtonEnabled()));
        }

        /// <summary>
        /// Has no side effects on the field, unlike IsValidEmail. For example, with form data
        /// present, AllowMailing false and an empty CurrentEmail, the second check is skipped and
        /// the result is true, so Next is enabled.
        /// </summary>
        private bool IsButtonEnabled()
        {
            if (GoSignupTabBarViewModel.CurrentFormData == null)
            {
                return false;
            }

            if (AllowMailing && !ValidationUtils.IsValidEmail(CurrentEmail))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same rules as IsButtonEnabled but also publishes the resulting button state
        /// and, for an opted-in e-mail, sets the field to Normal when empty, Success when valid and
        /// Error otherwise.
        /// </summary>
        private bool IsValidEmail()
        {
            // User appeared on the tab without formData
            if (GoSignupTabBarViewModel.CurrentFormData == null)
            {
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, isNextButtonDisabled: true));

                return false;
            }

            // User doesn't allow mailing so no email is necessary
            if (!AllowMailing)
            {
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, isNextButtonDisabled: false));

                return true;
            }

            // User allows mailing so the email is necessary
            if (string.IsNullOrEmpty(CurrentEmail))
            {
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, isNextButtonDisabled: true));
                // An empty field stays Normal rather than Error, so leaving it blank shows no
                // error text, though Next remains disabled.
                EmailInputFieldContentState = InputFieldContentState.Normal;

                return false;
            }

            if (ValidationUtils.IsValidEmail(CurrentEmail))
            {
                EmailInputFieldContentState = InputFieldContentState.Success;
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, isNextButtonDisabled: false));

                return true;
            }

            // Reached only when opted in with non-empty text that ValidationUtils rejects.
            EmailInputFieldContentState = InputFieldContentState.Error;
            _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, isNextButtonDisabled: true));

            return false;
        }
    }
}
