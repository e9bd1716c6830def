/*
 * Contact tab that edits an e-mail address and a phone number. The button is enabled once both
 * fields have text. The regexes check the format when the keyboard's done button is pressed and
 * again on submit. On submit the trimmed values are sent together with the UpdatedOnTimestampUtc
 * of the loaded contact. An empty validation list publishes NextStep; otherwise each named field
 * is marked as an error.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    /// <summary>
    /// Contact step of the personal information flow: e-mail address and phone number, loaded with
    /// GetAdminContactAsync and sent with UpdateAdminContact; the server's field validations are
    /// shown on the fields, and an accepted update moves the tab bar to the next step.
    /// </summary>
    public class PersonalInformationContactSubViewModel : BaseTabViewModel
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        /// <summary>
        /// An optional + and then 8 to 15 characters of digits, spaces or hyphens, with separators
        /// counted. For example, "+31 6 1234 5678" has 14 characters after the +, so it matches.
        /// </summary>
        private static readonly Regex PhoneNumberRegex = new Regex(@"^\+?[0-9 \-]{8,15}$");

        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Null until the load succeeds; it is both the load flag and the source of
        /// UpdatedOnTimestampUtc on submit.
        /// </summary>
        private AdminContact _adminContact;
        private string _emailValue;
        private string _phoneNumberValue;
        private string _emailErrorText;
        private string _phoneNumberErrorText;
        private InputFieldContentState _contentStateEmail;
        private InputFieldContentState _contentStatePhoneNumber;
        private bool _showBlockingLoader;
        /// <summary>
        /// Starts disabled because both fields start empty.
        /// </summary>
        private bool _isButtonDisabled = true;

        public static string AnalyticsComponentName => ScreenAnalytics.PersonalInformationContact;

        public PersonalInformationContactSubViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public string TitleText => TextService.Format(Messages.Messages.onboarding_personalinformation_contact_title, TextType.Title);
        public string BodyText => TextService.Format(Messages.Messages.onboarding_personalinformation_contact_body, TextType.Body);
        public string ButtonText => TextService.Format(Messages.Messages.onboarding_personalinformation_contact_button_action, TextType.Action);
        public string EmailLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_contact_email_label, TextType.Label);
        public string PhoneNumberLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_contact_phonenumber_label, TextType.Label);
        private string InvalidEmailText => TextService.Format(Messages.Messages.onboarding_personalinformation_contact_invalid_email_label, TextType.Label);
        private string InvalidPhoneNumberText => TextService.Format(Messages.Messages.onboarding_personalinformation_contact_invalid_phonenumber_label, TextType.Label);

        public string EmailValue
        {
            get => _emailValue;
            // SetButtonState is passed to SetProperty, so the button state follows each edit of
            // either field.
            set => SetProperty(ref _emailValue, value, SetButtonState);
        }

        public string PhoneNumberValue
        {
            get => _phoneNumberValue;
            set => SetProperty(ref _phoneNumberValue, value, SetButtonState);
        }

        public string EmailErrorText
        {
            get => _emailErrorText;
            set => SetProperty(ref _emailErrorText, value);
        }

        public string PhoneNumberErrorText
        {
            get => _phoneNumberErrorText;
            set => SetProperty(ref _phoneNumberErrorText, value);
        }

        public InputFieldContentState ContentStateEmail
        {
            get => _contentStateEmail;
            set => SetProperty(ref _contentStateEmail, value);
        }

        public InputFieldContentState ContentStatePhoneNumber
        {
            get => _contentStatePhoneNumber;
            set => SetProperty(ref _contentStatePhoneNumber, value);
        }

        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set => SetProperty(ref _showBlockingLoader, value);
        }

        public bool IsButtonDisabled
        {
            get => _isButtonDisabled;
            set => SetProperty(ref _isButtonDisabled, value);
        }

        /// <summary>
        /// The bool result is discarded; the command only updates the field's error state and text.
        /// </summary>
        public IMvxAsyncCommand KeyboardDoneButtonEmailClicked => new MvxAsyncCommand(() => Task.FromResult(VerifyEmail()));

        public IMvxAsyncCommand KeyboardDoneButtonPhoneNumberClicked => new MvxAsyncCommand(() => Task.FromResult(VerifyPhoneNumber()));

        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);

        public override async void TabAppeared()
        {
            base.TabAppeared();

            // Loaded once; returning to the tab keeps the user's edits.
            if (_adminContact == null)
            {
                ShowBlockingLoader = true;
                await _onboardingService.GetAdminContactAsync(OnGetAdminContactSuccess, OnServiceFailure);
                ShowBlockingLoader = false;
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // The loaded contact is saved too, so a restored tab keeps its timestamp and does not
            // load again.
            SaveStateToBundle(bundle, nameof(_adminContact), _adminContact);
            SaveStateToBundle(bundle, nameof(EmailValue), EmailValue);
            SaveStateToBundle(bundle, nameof(PhoneNumberValue), PhoneNumberValue);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _adminContact = ReloadFromBundle(state, nameof(_adminContact), _adminContact);
            // The values are restored through the property setters, so SetButtonState runs again
            // with the restored text.
            EmailValue = ReloadFromBundle(state, nameof(EmailValue), EmailValue);
            PhoneNumberValue = ReloadFromBundle(state, nameof(PhoneNumberValue), PhoneNumberValue);
        }

        public bool VerifyEmail()
        {
            // A blank value fails before the regex; otherwise the trimmed value is matched, so
            // spaces at the ends are accepted.
            var isValid = !string.IsNullOrWhiteSpace(EmailValue) && EmailRegex.IsMatch(EmailValue.Trim());
            ContentStateEmail = isValid ? InputFieldContentState.Normal : InputFieldContentState.Error;
            EmailErrorText = isValid ? string.Empty : InvalidEmailText;
            return isValid;
        }

        public bool VerifyPhoneNumber()
        {
            var isValid = !string.IsNullOrWhiteSpace(PhoneNumberValue) && PhoneNumberRegex.IsMatch(PhoneNumberValue.Trim());
            ContentStatePhoneNumber = isValid ? InputFieldContentState.Normal : InputFieldContentState.Error;
            PhoneNumberErrorText = isValid ? string.Empty : InvalidPhoneNumberText;
            return isValid;
        }

        private Task OnGetAdminContactSuccess(AdminContact adminContact)
        {
            // A null contact is replaced with an empty one, so _adminContact is set and the tab
            // does not load again; the fields take its values, which may be null.
            _adminContact = adminContact ?? new AdminContact();
            EmailValue = _adminContact.Email;
            PhoneNumberValue = _adminContact.PhoneNumber;
            return Task.CompletedTask;
        }

        private async Task ExecuteButtonClickedCommandAsync()
        {
            // Both fields are checked so both show their error at once.
            var emailValid = VerifyEmail();
            var phoneNumberValid = VerifyPhoneNumber();
            if (!emailValid || !phoneNumberValid)
            {
                return;
            }

            // Sent before the update call, so it is recorded even when the server rejects the
            // fields.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "4.3", AnalyticsEvents.value_step_flow_name_personal_information);

            var contact = new AdminContact
            {
                Email = EmailValue.Trim(),
                PhoneNumber = PhoneNumberValue.Trim(),
                UpdatedOnTimestampUtc = _adminContact?.UpdatedOnTimestampUtc ?? 0
            };

            ShowBlockingLoader = true;
            await _onboardingService.UpdateAdminContact(contact, OnUpdateAdminContactSuccess, OnServiceFailure);
            ShowBlockingLoader = false;
        }

        private Task OnUpdateAdminContactSuccess(List<AdminContactValidation> result)
        {
            // A null or empty list means the update was accepted.
            if (result == null || result.Count == 0)
            {
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.NextStep
                });
                return Task.CompletedTask;
            }

            // Each validation marks its field with the same text as the local check. Field names
            // other than these two are ignored, and a field the server does not name keeps its
            // current state.
            foreach (var validation in result)
            {
                switch (validation.FieldName)
                {
                    case AdminContactFieldName.Email:
                        ContentStateEmail = InputFieldContentState.Error;
                        EmailErrorText = InvalidEmailText;
                        break;
                    case AdminContactFieldName.PhoneNumber:
                        ContentStatePhoneNumber = InputFieldContentState.Error;
                        PhoneNumberErrorText = InvalidPhoneNumberText;
                        break;
                }
            }

            return Task.CompletedTask;
        }

        private Task OnServiceFailure(ServiceStatus serviceStatus)
        {
            // Failures of both the load and the update are reported under the UpdateAdminContact
            // name.
            return _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.UpdateAdminContact));
        }

        private void SetButtonState()
        {
            // Only emptiness is checked here; the format is checked on submit and when the
            // keyboard's done button is pressed.
            IsButtonDisabled = string.IsNullOrWhiteSpace(EmailValue) || string.IsNullOrWhiteSpace(PhoneNumberValue);
        }
    }
}
