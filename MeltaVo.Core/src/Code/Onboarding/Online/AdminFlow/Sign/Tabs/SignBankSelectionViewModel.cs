/*
 * Drives the signing step where the user picks a bank from a list that the onboarding service
 * loads during Initialize. Picking a bank stores its name and image URL in the static properties
 * on OnlineOnboardingOverviewViewModel that the login-possibility tab reads. It then calls
 * SelectBankAsync and, on success, publishes a next-step tab navigation message. The missing-bank
 * action opens a three-button dialog whose callbacks record that no signing bank is used and
 * navigate to the OTP tab bar, do nothing, or open the offline preboarding screen. Service
 * failures go to the shared error-handling service along with the name of the failing method.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.Tabs
{
    public class SignBankSelectionViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Read both by GetAnalyticsComponentName and by every analytics event this screen sends.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.SignBankSelection;

        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Backing field for LoaderTask, which holds whichever request was started last: the
        /// no-signing-bank call or a bank selection.
        /// </summary>
        private MvxNotifyTask _loaderTask;

        public string BodyText
        {
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_selection_body, TextType.Body);
        }

        public string MissingBankText
        {
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_selection_missing_action, TextType.Action);
        }

        public string DialogTitle
        {
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_selection_dialog_title, TextType.Title);
        }

        public string DialogBody
        {
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_selection_dialog_body, TextType.Body);
        }

        public string DialogPositiveButtonText
        {
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_selection_dialog_sms_action, TextType.Action);
        }

        public string DialogNegativeButtonText
        {
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_selection_dialog_negative_action, TextType.Action);
        }

        public string DialogNeutralButtonText
        {
            // Takes its text from the key spelled postive_action, while the positive button text
            // above comes from the SMS action key.
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_selection_dialog_postive_action, TextType.Action);
        }

        public string ListItemLeftImageResource
        {
            get => "basic_help";
        }

        public string ListItemRightImageResource
        {
            get => "arrows_chevron_right";
        }

        public System.Drawing.Color NavigationItemColor
        {
            get => ColorSets.BrandColor;
        }

        public System.Drawing.Color NavigationItemTextColor
        {
            // OpcoOverrideColor is built from the brand colour and UIGrey60 and returned as a
            // System.Drawing.Color, so it must convert implicitly to that type.
            get => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, ColorSets.BrandColor);
        }

        public MvxNotifyTask LoaderTask { get => _loaderTask; set => SetProperty(ref _loaderTask, value); }

        /// <summary>
        /// Get-only and created once, so the view binds to a single collection whose contents are
        /// replaced in place.
        /// </summary>
        public MvxObservableCollection<BankInfo> BankItems { get; } = new MvxObservableCollection<BankInfo>();

        public IMvxAsyncCommand MissingBankClickCommand { get => new MvxAsyncCommand(ExecuteMissingBankClickCommandAsync); }

        /// <summary>
        /// Each read creates a fresh command, and the tapped BankInfo arrives as its parameter.
        /// </summary>
        public IMvxAsyncCommand<BankInfo> BankSelectedClickCommand { get => new MvxAsyncCommand<BankInfo>(ExecuteBankSelectedClickCommand); }

        public SignBankSelectionViewModel(IOnboardingService onboardingService,
                                          IMvxMessenger mvxMessenger,
                                          IDialogService dialogService,
                                          IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _onboardingService = onboardingService;
            _mvxMessenger = mvxMessenger;
            _dialogService = dialogService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override async Task Initialize()
        {
            await base.Initialize();

            // Runs after base initialization. Results and errors come back through the two
            // callbacks rather than a return value, and Initialize waits for the call to finish.
            await _onboardingService.GetBanksAsync(GetBanksSuccess, GetBanksError);
        }

        private async Task GetBanksSuccess(List<BankInfo> bankInfos)
        {
            // ReplaceWith raises collection-change events for the bound list, so it runs on the
            // main thread.
            await InvokeOnMainThreadAsync(() =>
            {
                // A null list leaves the current items untouched, while an empty list clears them.
                if (bankInfos != null)
                {
                    BankItems.ReplaceWith(bankInfos);
                }
            });
        }

        private async Task GetBanksError(ServiceStatus serviceStatus)
        {
            // The failing method's name is passed to the handler along with the status.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.GetBanksAsync));
        }

        private Task ExecuteMissingBankClickCommandAsync()
        {
            DialogSettings settings = new DialogSettings
            {
                TitleText = DialogTitle,
                BodyText = DialogBody,
                PositiveButtonText = DialogPositiveButtonText,
                NegativeButtonText = DialogNegativeButtonText,
                NeutralButtonText = DialogNeutralButtonText
            };
            // The callbacks are passed in the order use SMS, cancel, make appointment. The dialog
            // service's task is returned directly, so the command runs until that task completes.
            return _dialogService.ShowTripleButtonDialog(settings, OnDialogUseSmsButtonClicked, OnDialogCancelButtonClicked, OnDialogMakeAppointmentButtonClicked);
        }

        Task OnDialogUseSmsButtonClicked(bool arg)
        {
            // Uses the same step id and flow name as the other events on this screen; only the
            // final value differs.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.3", AnalyticsEvents.value_step_flow_name_sign, AnalyticsEvents.value_missing_bank_use_sms);
            // Started and stored but not awaited, so this dialog callback returns at once. Success
            // navigates to the OTP tab bar and failure goes to the error handler.
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await _onboardingService.SetNoSigningBankAsync(OnSetNoSigningBankSucces, OnSetNoSigningBankFailure);
            });
            return Task.CompletedTask;
        }

        Task OnDialogCancelButtonClicked(bool arg)
        {
            return Task.CompletedTask;
        }

        async Task OnDialogMakeAppointmentButtonClicked()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.3", AnalyticsEvents.value_step_flow_name_sign, AnalyticsEvents.value_missing_bank_make_appointment);
            // Leaves online onboarding for the offline preboarding screen and passes the offline
            // process type as its parameter.
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);
        }

        async Task ExecuteBankSelectedClickCommand(BankInfo item)
        {
            // The shared name and image are written before the request, so they hold this bank
            // even if selection fails. With a null item, both become null.
            OnlineOnboardingOverviewViewModel.BankImageUrl = item?.UrlImage;
            OnlineOnboardingOverviewViewModel.BankName = item?.Name;
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.3", AnalyticsEvents.value_step_flow_name_sign, AnalyticsEvents.value_selected_bank);
            // Unlike the SMS path, this request is awaited through LoaderTask.Task, so the command
            // stays running until SelectBankAsync finishes.
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await _onboardingService.SelectBankAsync(item, OnSelectBankSucces, OnSelectBankFailure);
            });
            await LoaderTask.Task;
        }

        Task OnSetNoSigningBankSucces()
        {
            // Same outcome as on the login-possibility tab: the user goes straight to the OTP tab
            // bar.
            return NavigationService.Navigate<OTPTabBarViewModel>();
        }

        async Task OnSetNoSigningBankFailure(ServiceStatus serviceStatus)
        {
            // The error handler runs on the main thread, as it does for the other failure
            // callbacks here.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.SetNoSigningBankAsync));
            });
        }

        Task OnSelectBankSucces()
        {
            // Advances the tab flow by publishing a message rather than navigating directly.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });
            return Task.CompletedTask;
        }

        async Task OnSelectBankFailure(ServiceStatus serviceStatus)
        {
            // Runs the error handler on the main thread, tagged with SelectBankAsync as the failed
            // call.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.SelectBankAsync));
            });
        }
    }
}
