/*
 * OTP tab that gets a phone number for the SMS code. On first appearance it loads the known number
 * and the contact number behind a blocking loader. Two commands submit either the known number or
 * a new one through the same path. A blank number shows an error; otherwise the trimmed number is
 * sent. On success the number is stored in a static on the tab bar view model and a NextStep
 * message is published; any other result shows the error text. Service failures go to the error
 * handling service.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.Tabs
{
    /// <summary>
    /// Second OTP signing tab: the user keeps the known phone number (GetOtpDataAsync) or enters
    /// another one; the number is sent with SetOtpDataAsync and kept in
    /// OTPTabBarViewModel.OnboardingPhoneNumber for the finish tab.
    /// </summary>
    public class SmsProvideSubViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _messenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Null means the data is not loaded yet; TabAppeared uses this as its load flag.
        /// </summary>
        private string _knownPhoneNumber;
        private string _contactPhoneNumber;
        private string _newPhoneNumber;
        private string _errorText;
        private bool _showBlockingLoader;

        public static string AnalyticsComponentName => ScreenAnalytics.SmsProvide;

        public string BodyText => TextService.Format(Messages.Messages.onboarding_sign_sms_provide_body, TextType.Body);
        public string ContactLabelText => TextService.Format(Messages.Messages.onboarding_sign_sms_provide_label_contact, TextType.Label);
        public string KnownPhoneLabelText => TextService.Format(Messages.Messages.onboarding_sign_sms_provide_label_phone_known, TextType.Label);
        public string NewPhoneLabelText => TextService.Format(Messages.Messages.onboarding_sign_sms_provide_label_phone_new, TextType.Label);
        public string ButtonKnownText => TextService.Format(Messages.Messages.onboarding_sign_sms_provide_button_known, TextType.Action);
        public string ButtonNextText => TextService.Format(Messages.Messages.onboarding_sign_sms_provide_button_next, TextType.Action);

        public string KnownPhoneNumber
        {
            get => _knownPhoneNumber;
            set => SetProperty(ref _knownPhoneNumber, value);
        }

        public string ContactPhoneNumber
        {
            get => _contactPhoneNumber;
            set => SetProperty(ref _contactPhoneNumber, value);
        }

        public string NewPhoneNumber
        {
            get => _newPhoneNumber;
            set => SetProperty(ref _newPhoneNumber, value);
        }

        public string ErrorText
        {
            get => _errorText;
            set => SetProperty(ref _errorText, value);
        }

        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set => SetProperty(ref _showBlockingLoader, value);
        }

        /// <summary>
        /// A new command is built on every get; each reads the current number only when it runs.
        /// </summary>
        public IMvxAsyncCommand UseKnownPhoneNumberCommand => new MvxAsyncCommand(() => SubmitPhoneNumberAsync(KnownPhoneNumber));
        public IMvxAsyncCommand NextCommand => new MvxAsyncCommand(() => SubmitPhoneNumberAsync(NewPhoneNumber));

        public SmsProvideSubViewModel(IMvxMessenger messenger, IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _messenger = messenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Runs as async void from the tab lifecycle. A KnownPhoneNumber restored from the bundle
        /// skips the fetch.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();

            if (KnownPhoneNumber == null)
            {
                ShowBlockingLoader = true;
                await _onboardingService.GetOtpDataAsync(OnGetOtpDataSuccess, OnServiceFailure);
                ShowBlockingLoader = false;
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Only the two numbers are saved; restoring a non-null KnownPhoneNumber stops
            // TabAppeared from loading again.
            SaveStateToBundle(bundle, nameof(KnownPhoneNumber), KnownPhoneNumber);
            SaveStateToBundle(bundle, nameof(NewPhoneNumber), NewPhoneNumber);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            KnownPhoneNumber = ReloadFromBundle(state, nameof(KnownPhoneNumber), KnownPhoneNumber);
            NewPhoneNumber = ReloadFromBundle(state, nameof(NewPhoneNumber), NewPhoneNumber);
        }

        private Task OnGetOtpDataSuccess(OtpData otpData)
        {
            // OtpPhoneNumber is preferred, then PhoneNumber, then an empty string. The empty
            // string is not null, so the tab is not loaded again. For example, if OtpPhoneNumber
            // is null and PhoneNumber is set, PhoneNumber is shown.
            KnownPhoneNumber = otpData?.OtpPhoneNumber ?? otpData?.PhoneNumber ?? string.Empty;
            ContactPhoneNumber = otpData?.ContactPhoneNumber;
            return Task.CompletedTask;
        }

        private async Task SubmitPhoneNumberAsync(string phoneNumber)
        {
            // The previous error is cleared before each attempt, so a success leaves no stale
            // text.
            ErrorText = string.Empty;
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                ErrorText = TextService.Format(Messages.Messages.onboarding_sign_sms_provide_submit_error, TextType.Label);
                return;
            }

            ShowBlockingLoader = true;
            // The same trimmed value is sent and passed to the success handler, so the stored
            // number is the number that was sent.
            await _onboardingService.SetOtpDataAsync(phoneNumber.Trim(), result => OnSetOtpDataSuccess(result, phoneNumber.Trim()), OnServiceFailure);
            ShowBlockingLoader = false;
        }

        private Task OnSetOtpDataSuccess(AdminFlowSignSetOtpResult result, string phoneNumber)
        {
            // Any result other than Success shows the same text as a blank number, and the tab
            // stays.
            if (result != AdminFlowSignSetOtpResult.Success)
            {
                ErrorText = TextService.Format(Messages.Messages.onboarding_sign_sms_provide_submit_error, TextType.Label);
                return Task.CompletedTask;
            }

            // The analytics step is sent only after an accepted number.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "8.2", AnalyticsEvents.value_step_flow_name_otp_sign);

            // Static, so the finish tab can read it without a reference to this view model.
            OTPTabBarViewModel.OnboardingPhoneNumber = phoneNumber;
            _messenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
            return Task.CompletedTask;
        }

        private Task OnServiceFailure(ServiceStatus serviceStatus)
        {
            // Failures of both GetOtpDataAsync and SetOtpDataAsync are reported under the
            // SetOtpDataAsync name.
            return _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.SetOtpDataAsync));
        }
    }
}
