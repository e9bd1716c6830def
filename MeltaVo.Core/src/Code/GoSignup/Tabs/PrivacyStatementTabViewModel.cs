/*
 * Runs the final signup tab, where the user accepts the privacy statement and the collected form
 * data is submitted for registration. Each time the tab appears it publishes the Next-button
 * disabled state and builds the age error text from the shared
 * GoSignupTabBarViewModel.CurrentFormData. ViewAppeared subscribes to NextButtonClickedMessage and
 * ViewDisappeared unsubscribes, with a single stored token. When Next is pressed for this tab with
 * the terms accepted and form data present, the form data is sent to the registration service. The
 * service's result code then picks a toast and a TabNavigationMessage: forward, back to home, or
 * back to the tab that owns the faulty field.
 */
using MileFen.Core.Enums;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Core.Code.GoSignup.Tabs.Messages;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MileFen.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;

namespace MeltaVo.Core.Code.GoSignup.Tabs
{
    public class PrivacyStatementTabViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Static, so other classes can read it. It is used as the analytics step name and as the
        /// source name for most toasts in this class.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.PrivacyStatementTabGoRegistration;

        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IEnvironmentService _environmentService;
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IGoRegistrationService _goRegistrationService;

        /// <summary>
        /// The server error texts are expression-bodied, so they are formatted again from
        /// TextService on every read rather than cached.
        /// </summary>
        private string _errorServerInvalidPostalCodeText =>
            TextService.Format(Core.Messages.Messages.go_registration_serverinvalidpostalcode_error_label, TextType.Label);

        private string _errorServerInvalidPhoneNumberErrorText =>
            TextService.Format(Core.Messages.Messages.go_registration_serverinvalidphonenumber_error_label, TextType.Label);

        private string _errorServerAlreadyRegisteredText =>
            TextService.Format(Core.Messages.Messages.go_registration_serveralreadyregistered_error_label, TextType.Label);

        public string TitleText => TextService.Format(Core.Messages.Messages.go_registration_terms_title, TextType.Title);

        /// <summary>
        /// The company name is passed as the format argument of the terms label.
        /// </summary>
        public string BodyText => TextService.Format(Core.Messages.Messages.go_registration_terms_selector_label, TextType.Label, CompanyUtils.CompanyName);

        public string BodyClickableText => TextService.Format(Core.Messages.Messages.go_registration_terms_selector_clickable_text_default, TextType.Default);



#nullable enable
        private bool _termsOfPrivacyAccepted = false;
        /// <summary>
        /// The setter passes UpdateNextButtonDisabledState to SetProperty, so toggling the checkbox
        /// republishes the Next-button state.
        /// </summary>
        public bool TermsOfPrivacyAccepted { get => _termsOfPrivacyAccepted; set => SetProperty(ref _termsOfPrivacyAccepted, value, UpdateNextButtonDisabledState); }


        private string? _dateOfBirthErrorText = null;
        /// <summary>
        /// Null until TabAppeared sees form data. It is later reused as the toast text for the
        /// InvalidAge result.
        /// </summary>
        public string? DateOfBirthErrorText { get => _dateOfBirthErrorText; set => SetProperty(ref _dateOfBirthErrorText, value, () => { }); }

        private MvxNotifyTask? _loaderTask;
        /// <summary>
        /// Holds the running submission so the view can bind to its progress. It is replaced on
        /// each Next press.
        /// </summary>
        public MvxNotifyTask? LoaderTask { get => _loaderTask; set => SetProperty(ref _loaderTask, value); }
#nullable disable

        /// <summary>
        /// A new command instance is created on every read of this property.
        /// </summary>
        public IMvxAsyncCommand OpenTermsOfPrivacy => new MvxAsyncCommand(ExecuteTermsOfUseLinkClickedCommandAsync);

        /// <summary>
        /// Null while not subscribed. Subscribe and unsubscribe use it to keep at most one
        /// subscription.
        /// </summary>
        private MvxSubscriptionToken _tokenNextButtonClicked;

        public PrivacyStatementTabViewModel(IMvxMessenger mvxMessenger, IEnvironmentService environmentService, IServiceErrorHandlingService serviceErrorHandlingService, IGoRegistrationService goRegistrationService) : base()
        {
            _mvxMessenger = mvxMessenger;
            _environmentService = environmentService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _goRegistrationService = goRegistrationService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Only the acceptance flag is kept here, because the form data itself lives in the tab
            // bar's static CurrentFormData.
            SaveStateToBundle(bundle, nameof(TermsOfPrivacyAccepted), TermsOfPrivacyAccepted);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            TermsOfPrivacyAccepted = ReloadFromBundle(state, nameof(TermsOfPrivacyAccepted), TermsOfPrivacyAccepted);
        }

        public override void TabAppeared()
        {
            base.TabAppeared();
            // The button state is republished on every appearance, since the tab bar shares one
            // Next button across all tabs.
            UpdateNextButtonDisabledState();

            if (GoSignupTabBarViewModel.CurrentFormData != null)
            {
                // MinimalAge from the current form data fills the age error label's placeholder.
                // If the form data is null, the previous text stays as it was.
                DateOfBirthErrorText = TextService.Format(Core.Messages.Messages.go_registration_serverinvalidage_error_label, TextType.Label, GoSignupTabBarViewModel.CurrentFormData.MinimalAge);
            }
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            await SubscribeToTabBarMessages();
        }

        public override void ViewDisappeared()
        {
            UnsubscribeFromTabBarMessages();
            base.ViewDisappeared();
        }

        private Task SubscribeToTabBarMessages()
        {
            // The ??= makes repeated ViewAppeared calls harmless: a second call keeps the existing
            // token.
            _tokenNextButtonClicked ??= _mvxMessenger.Subscribe<NextButtonClickedMessage>(OnNextButtonClickedMessageReceived);

            return Task.CompletedTask;
        }

        private Task UnsubscribeFromTabBarMessages()
        {
            if (_tokenNextButtonClicked != null)
            {
                _mvxMessenger.Unsubscribe<NextButtonClickedMessage>(_tokenNextButtonClicked);
                // The token is cleared so the next ViewAppeared subscribes again.
                _tokenNextButtonClicked = null;
            }

            return Task.CompletedTask;
        }

        private void OnNextButtonClickedMessageReceived(NextButtonClickedMessage message)
        {
            // Every subscribed tab receives each Next message, so ForTabType filters out the
            // messages meant for other tabs.
            if (message.ForTabType != GetType())
            {
                return;
            }

            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                // Validity is checked again here, so a press that arrives while the terms are
                // unchecked or the form data is null does nothing.
                if (IsValidInput())
                {
                    var eventParameters = new Dictionary<string, object>
                    {
                        { AnalyticsEvents.parameter_step_number, "10" },
                        { AnalyticsEvents.parameter_step_name, AnalyticsComponentName }
                    };
                    // The analytics event is sent before submission, so it records the acceptance
                    // whatever the server answers.
                    SendAnalytics(AnalyticsEvents.event_go_signup_step_accept_privacy, eventParameters);

                    // Maps form fields onto the request: Preposition goes into Insertion, Place
                    // into City, and DateOfBirth through Convert(). The service reports a result
                    // code through the first callback and a failed call through the second.
                    await _goRegistrationService.SubmitRegistrationAsync(
                        new RegistrationData
                        {
                            Phone = GoSignupTabBarViewModel.CurrentFormData.PhoneNumber,
                            FirstName = GoSignupTabBarViewModel.CurrentFormData.FirstName,
                            Surname = GoSignupTabBarViewModel.CurrentFormData.Surname,
                            Initials = GoSignupTabBarViewModel.CurrentFormData.Initials,
                            Insertion = GoSignupTabBarViewModel.CurrentFormData.Preposition,
                            DateOfBirth = GoSignupTabBarViewModel.CurrentFormData.DateOfBirth.Convert(),
                            PostalCode = GoSignupTabBarViewModel.CurrentFormData.PostalCode,
                            HouseNumber = GoSignupTabBarViewModel.CurrentFormData.HouseNumber,
                            HouseNumberSuffix = GoSignupTabBarViewModel.CurrentFormData.HouseNumberSuffix,
                            Street = GoSignupTabBarViewModel.CurrentFormData.Street,
                            City = GoSignupTabBarViewModel.CurrentFormData.Place,
                            JobOptions = GoSignupTabBarViewModel.CurrentFormData.JobOptions
                        },
                        OnSubmitRegistrationSuccess,
                        OnSubmitRegistrationError
                    );
                }
            });
        }

        private void UpdateNextButtonDisabledState()
        {
            // For example, with the terms unchecked IsValidInput is false, so the message asks for
            // the button to be disabled.
            _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, !IsValidInput()));
        }

        /// <summary>
        /// Opens the privacy statement URL from the environment service. A null or empty URL and a
        /// failed browser open both end in the same general error toast.
        /// </summary>
        private async Task ExecuteTermsOfUseLinkClickedCommandAsync()
        {
            var privacyStatementUrl = _environmentService.PrivacyStatementUrl;

            if (!string.IsNullOrEmpty(privacyStatementUrl))
            {
                var success = await BrowserUtils.OpenAsync(privacyStatementUrl, BodyClickableText);

                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteTermsOfUseLinkClickedCommandAsync));
                }
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteTermsOfUseLinkClickedCommandAsync));
            }
        }

        private bool IsValidInput()
        {
            // Both conditions are needed: the terms must be accepted and the shared form data must
            // exist.
            return TermsOfPrivacyAccepted && GoSignupTabBarViewModel.CurrentFormData != null;
        }

        /// <summary>
        /// Branches are tested in order, and the first matching result code wins. Success sends
        /// analytics and moves forward. AlreadyRegistered returns to home. The three invalid-field
        /// results each return to the tab that owns that field. Any other code falls through to the
        /// missing-data list.
        /// </summary>
        private async Task OnSubmitRegistrationSuccess(GoRegisterResultEnum goRegisterResultEnum, List<GoRegisterMissingDataEnum> missingDataEnums)
        {
            if (goRegisterResultEnum == GoRegisterResultEnum.Success)
            {
                var eventParameters = new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_step_number, "8" },
                    { AnalyticsEvents.parameter_step_name, AnalyticsComponentName }
                };
                SendAnalytics(AnalyticsEvents.event_go_signup_success, eventParameters);

                _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep));
            }
            else if (goRegisterResultEnum == GoRegisterResultEnum.AlreadyRegistered)
            {
                // The toast is awaited before navigating, so the navigation message is published
                // only after ShowToast completes. This branch uses the Home screen's analytics
                // name as the toast source.
                await AppToastService.ShowToast(_errorServerAlreadyRegisteredText, HomeSubViewModel.AnalyticsComponentName, ToastState.Error, ToastDuration.Long, nameof(OnSubmitRegistrationSuccess));
                _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.BackToHome));
            }
            else if (goRegisterResultEnum == GoRegisterResultEnum.InvalidPhoneNumber)
            {
                await AppToastService.ShowToast(_errorServerInvalidPhoneNumberErrorText, AnalyticsComponentName, ToastState.Error, ToastDuration.Long, nameof(OnSubmitRegistrationSuccess));
                _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.PreviousStep) { NavigateToType = typeof(ContactInfoTabViewModel) });
            }
            else if (goRegisterResultEnum == GoRegisterResultEnum.InvalidAge)
            {
                // The text comes from TabAppeared. If form data was absent at that point, the
                // value is still null.
                await AppToastService.ShowToast(DateOfBirthErrorText, AnalyticsComponentName, ToastState.Error, ToastDuration.Long, nameof(OnSubmitRegistrationSuccess));
                _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.PreviousStep) { NavigateToType = typeof(PersonalInfoTabViewModel) });
            }
            else if (goRegisterResultEnum == GoRegisterResultEnum.InvalidPostalCode)
            {
                await AppToastService.ShowToast(_errorServerInvalidPostalCodeText, AnalyticsComponentName, ToastState.Error, ToastDuration.Long, nameof(OnSubmitRegistrationSuccess));
                _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.PreviousStep) { NavigateToType = typeof(AddressInfoTabViewModel) });
            }
            else if (missingDataEnums?.Count > 0)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSubmitRegistrationSuccess));

                // Targets are checked with contact info first, then personal info, then address.
                // For example, [MissingSurname, MissingPostalCode] goes to
                // PersonalInfoTabViewModel. A list holding none of the listed values shows the
                // toast but does not navigate.
                if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingPhoneNumber))
                {
                    _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.PreviousStep) { NavigateToType = typeof(ContactInfoTabViewModel) });
                }
                else if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingFirstName) ||
                         missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingInitials) ||
                         missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingSurname) ||
                         missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingDateOfBirth))
                {
                    _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.PreviousStep) { NavigateToType = typeof(PersonalInfoTabViewModel) });
                }
                else if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingPostalCode) ||
                        missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingHouseNumber) ||
                        missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingStreetName) ||
                        missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingPlaceName))
                {
                    _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.PreviousStep) { NavigateToType = typeof(AddressInfoTabViewModel) });
                }
            }
        }

        private Task OnSubmitRegistrationError(ServiceStatus serviceStatus)
        {
            // Passes the failed status to the shared error handler, with the service method's name
            // as context.
            return _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_goRegistrationService.SubmitRegistrationAsync));
        }
    }
}
