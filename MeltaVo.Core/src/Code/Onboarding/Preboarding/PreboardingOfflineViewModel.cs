/*
 * Drives the offline-onboarding screen, which runs in a mode chosen by the navigation parameter.
 * Initialize picks the title and body for that mode. For the offline process it also records the
 * offline onboarding choice with the service first, and then in every mode it requests the
 * consultant's contact details. The success callback fills name, phone and email and shows the
 * contact block, while a failure goes to the error handler on the main thread. The phone and email
 * commands open the dialer or mail composer and show a general-error toast when that fails.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Drawing;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.Communication;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Common.Models;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Services;
using static MeltaVo.Core.Messages.Messages;
using static MileFen.Core.Resources.OpcoColors;
using System.Text.Json;
using MeltaVo.Core.Code.Common.Services.Toast;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Onboarding.Preboarding
{
    public class PreboardingOfflineViewModel : BaseViewModel, IMvxViewModel<OnboardingOfflineProcessType>
    {
        private OnboardingOfflineProcessType _parameter;
        public static string AnalyticsComponentName = ScreenAnalytics.PreboardingOffline;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        string _screenTitleText;
        public string ScreenTitleText
        {
            get => _screenTitleText;
            set
            {
                _screenTitleText = value;
                RaisePropertyChanged(() => ScreenTitleText);
            }
        }

        string _bodyText;
        public string BodyText
        {
            get => _bodyText;
            set
            {
                _bodyText = value;
                RaisePropertyChanged(() => BodyText);
            }
        }

        public string ContactText => TextService.Format(preboarding_offline_contact_label, TextType.Label);
        public string ButtonQuitText => TextService.Format(preboarding_offline_button_quit_action, TextType.Action);

        public string ImageResourceClose => "basic_close";
        public string ImageResourcePhone => "contact_phone";
        public string ImageResourceEmail => "contact_email";

        public Color ContactInfoTintColor => ColorSets.BrandColor;

        string _consultantName;
        public string ConsultantName
        {
            get => _consultantName;
            set
            {
                _consultantName = value;
                RaisePropertyChanged(() => ConsultantName);
            }
        }

        string _consultantPhoneNumber;
        public string ConsultantPhoneNumber
        {
            get => _consultantPhoneNumber;
            set
            {
                _consultantPhoneNumber = value;
                RaisePropertyChanged(() => ConsultantPhoneNumber);
            }
        }

        /// <summary>
        /// Starts false and only the success callback sets it true, so a failed contact request
        /// leaves the contact block hidden.
        /// </summary>
        bool _isContactInfoVisible;

        public bool IsContactInfoVisible
        {
            get => _isContactInfoVisible;
            set
            {
                _isContactInfoVisible = value;
                RaisePropertyChanged(() => IsContactInfoVisible);
            }
        }

        public Color DividerColor => new OpcoOverrideColor(
            OpcoColors.SolneriaColors.UIGrey20,
            OpcoColors.RalrenorColors.UIGrey30,
            OpcoColors.PrinoraColors.Grey40);

        public PreboardingOfflineViewModel(IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        public void Prepare(OnboardingOfflineProcessType parameter)
        {
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // OfflineProcess also records the Offline process choice, awaited before the contact
            // request starts; Contact changes only the texts.
            if (_parameter == OnboardingOfflineProcessType.OfflineProcess)
            {
                ScreenTitleText = TextService.Format(preboarding_offline_header_title, TextType.Title);
                BodyText = TextService.Format(preboarding_offline_body, TextType.Body);
                await _onboardingService.SelectOnboardingProcess(OnboardingProcessType.Offline, null, null);
            }
            else if (_parameter == OnboardingOfflineProcessType.Contact)
            {
                ScreenTitleText = TextService.Format(preboarding_offline_header_admin_title, TextType.Title);
                BodyText = TextService.Format(preboarding_offline_admin_body, TextType.Body);
            }
            else
            {
                // Any other parameter value gives an empty title and body, but the contact details
                // are still requested.
                ScreenTitleText = string.Empty;
                BodyText = string.Empty;
            }

            // Runs in every mode; results come back through the two callbacks rather than a return
            // value.
            await _onboardingService.GetConsultantContactAsync(OnGetConsultantContactInfoSuccess, OnGetConsultantContactInfoFailure);
        }

        Task OnGetConsultantContactInfoSuccess(ConsultantContact consultantContact)
        {
            // A null contact leaves name, phone and email as they were, yet the contact block is
            // still made visible.
            if (consultantContact != null)
            {
                ConsultantName = consultantContact.Name;
                ConsultantPhoneNumber = consultantContact.PhoneNumber;
                ConsultantEmail = consultantContact.EmailAddress;
            }

            IsContactInfoVisible = true;

            return Task.CompletedTask;
        }

        private async Task OnGetConsultantContactInfoFailure(ServiceStatus serviceStatus)
        {
            // The error handler runs on the main thread, and the label it receives is
            // "GetConsultantContactAsync" via nameof.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.GetConsultantContactAsync));
            });
        }
        private Task ExecuteCloseCommandAsync()
        {
            return Task.CompletedTask;
        }

        private async Task ExecuteButtonQuitClickCommandAsync()
        {
            await this.NavigationService.Navigate<HomeSubViewModel>();
        }

        private async Task ExecuteConsultantPhoneNumberClickedCommand()
        {
            // MakePhoneCall reports failure with false, and only then is a general-error toast
            // shown, tagged with the screen name and this method's name.
            if (!PhoneUtils.MakePhoneCall(ConsultantPhoneNumber, false, nameof(ExecuteConsultantPhoneNumberClickedCommand)))
            {
                await  AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteConsultantPhoneNumberClickedCommand));
            }
        }

        private async Task ComposeEmail()
        {
            // With no address there is nothing to compose, so the command returns without a toast.
            if (string.IsNullOrEmpty(ConsultantEmail))
                return;

            // The subject is the current screen title, which depends on the mode set in Initialize
            // and is empty for an unknown mode.
            EmailMessage emailMessage = new()
            {
                Subject = ScreenTitleText,
                To = new() { ConsultantEmail }
            };

            bool emailSent = await PhoneUtils.ComposeEmailAsync(emailMessage, nameof(ComposeEmail));
            // False means the composer could not be used, which shows the same general-error toast
            // as the phone command.
            if (!emailSent)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ComposeEmail));
            }
        }

        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);

        public IMvxAsyncCommand ButtonQuitClickCommand => new MvxAsyncCommand(ExecuteButtonQuitClickCommandAsync);

        public IMvxAsyncCommand ConsultantPhoneNumberClickedCommand => new MvxAsyncCommand(ExecuteConsultantPhoneNumberClickedCommand);
        public IMvxAsyncCommand ConsultantEmailClickedCommand => new MvxAsyncCommand(ComposeEmail);

        string _consultantEmail;
        public string ConsultantEmail 
        {
            get => _consultantEmail;
            // Unlike the other properties here, SetProperty raises a change notification only when
            // the value actually differs.
            set => SetProperty(ref _consultantEmail, value);
        }
    }
}
