/*
 * Backs the tab that asks whether the identity document is at hand. On each appearance it fills
 * the body text with the chosen document type and fetches onboarding process info, whose remaining
 * text is kept for the list item of the No dialog. Yes logs step 2.3 and moves to the next tab. No
 * logs the same step with a different label and opens a three-button dialog whose callbacks go
 * home, to contact, or back one step. Each navigation is sent as a tab navigation message on the
 * messenger.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    public class DocumentVerificationNearbyCheckViewModel : BaseTabViewModel
    {
        public static string AnalyticsComponentName => ScreenAnalytics.DocumentVerificationNearbyCheck;
        private readonly IDialogService _dialogService;
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Last info received from the service; a failed fetch does not clear it, so an earlier
        /// successful result still supplies the list text.
        /// </summary>
        private OnboardingProcessInfo _onboardingProcessInfo;
        private string _bodyText;
        private string _documentTypeText => OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType == IdentificationDocumentType.Passport ?
                                          TextService.Format(Messages.Messages.onboarding_online_identification_passport_text, TextType.Default) :
                                          TextService.Format(Messages.Messages.onboarding_online_identification_identitycard_text, TextType.Default);
        /// <summary>
        /// Fallback for the list item when no info is available, formatted with "?" as its
        /// argument.
        /// </summary>
        private string _errorRemainingText => TextService.Format(Messages.Messages.onboarding_preboarding_remainingtext, TextType.Body, "?");
        /// <summary>
        /// Plain auto-property, so SetBodyRemainingText raises its change notification by hand.
        /// </summary>
        public string ListItemRemainingText { get; set; }

        public DocumentVerificationNearbyCheckViewModel(IDialogService dialogService, IMvxMessenger mvxMessenger, IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _dialogService = dialogService;
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        #region Declarations
        public string ButtonNoText { get { return TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_nearby_button_no, TextType.Action); } }
        public string ButtonYesText { get { return TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_nearby_button_yes, TextType.Action); } }
        public IMvxAsyncCommand ButtonNoClickedCommand { get { return new MvxAsyncCommand(ExecuteButtonNoClickedCommandAsync); } }
        public IMvxAsyncCommand ButtonYesClickedCommand { get { return new MvxAsyncCommand(ExecuteButtonYesClickedCommandAsync); } }
        public string BodyText { get { return _bodyText; } set { SetProperty(ref _bodyText, value); } }
        #endregion

        #region Overrides
        /// <summary>
        /// As an async void override, the caller does not wait for the info fetch; the body text is
        /// set first so it does not depend on the fetch.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();
            // The document type text is evaluated here on each appearance, so it follows the type
            // currently chosen in the overview.
            BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_nearby_body, TextType.Body, _documentTypeText);
            await _onboardingService.GetOnboardingInfoAsync(OnGetOnboardingInfoAsyncSuccess, OnGetOnboardingInfoAsyncFailure);
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        #endregion

        #region Functions
        private Task ExecuteButtonYesClickedCommandAsync()
        {
            // Yes and No both log step 2.3 and are told apart only by the last argument.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.3", AnalyticsEvents.value_step_flow_name_document_verification, "document nearby");
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
            return Task.CompletedTask;
        }

        private Task OnGetOnboardingInfoAsyncSuccess(OnboardingProcessInfo onboardingProcessInfo)
        {
            _onboardingProcessInfo = onboardingProcessInfo;
            SetBodyRemainingText();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the list text before handling the error, so the dialog has the fallback text, or
        /// text from an earlier fetch, even when this fetch fails.
        /// </summary>
        private async Task OnGetOnboardingInfoAsyncFailure(ServiceStatus serviceStatus)
        {
            SetBodyRemainingText();
            await InvokeOnMainThreadAsync(async () => { await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.GetOnboardingInfoAsync)); }, true);
        }

        private void SetBodyRemainingText()
        {
            // Sets the list item text, not BodyText: the service's remaining text when info
            // exists, otherwise the "?" fallback.
            ListItemRemainingText = _onboardingProcessInfo == null ? _errorRemainingText : _onboardingProcessInfo.GetRemainingText();
            this.RaisePropertyChanged(() => ListItemRemainingText);
        }

        /// <summary>
        /// The dialog's list item takes ListItemRemainingText as it stands when No is tapped, which
        /// is still null if no info callback has run yet.
        /// </summary>
        private async Task ExecuteButtonNoClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.3", AnalyticsEvents.value_step_flow_name_document_verification, "document not nearby");
            var dialogSettings = new DialogSettings
            {
                TitleText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_nearby_dialog_no_title, TextType.Title),
                BodyText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_nearby_dialog_no_body, TextType.Body, _documentTypeText),
                PositiveButtonText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_nearby_dialog_no_confirm, TextType.Action),
                NegativeButtonText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_nearby_dialog_no_cancel, TextType.Action),
                NeutralButtonText = TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_nearby_dialog_no_back, TextType.Action),
                HasListItem = true,
                ListItemText = ListItemRemainingText,
            };
            // The callbacks are passed in the order positive, tertiary, neutral: the positive one
            // publishes BackToHome, the tertiary one Contact and the neutral one PreviousStep, and
            // their bool arguments are ignored.
            await _dialogService.ShowTripleButtonDialog(dialogSettings, OnDialogPositiveButtonClicked, OnDialogTertiaryButtonClicked, OnDialogNeutralButtonClicked);
        }

        private Task OnDialogPositiveButtonClicked(bool arg)
        {
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.BackToHome });
            return Task.CompletedTask;
        }

        private Task OnDialogNeutralButtonClicked()
        {
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.PreviousStep });
            return Task.CompletedTask;
        }

        private Task OnDialogTertiaryButtonClicked(bool arg)
        {
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.Contact });
            return Task.CompletedTask;
        }
        #endregion
    }
}
