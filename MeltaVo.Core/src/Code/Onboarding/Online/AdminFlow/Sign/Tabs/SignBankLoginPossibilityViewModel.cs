/*
 * Drives the signing step that asks whether the user can log in to the chosen bank, and shows that
 * bank's name and image. The name and image live in static properties on
 * OnlineOnboardingOverviewViewModel, which the bank-selection tab writes, so this view model reads
 * them on every get and re-raises change notifications when the tab appears. Yes publishes a
 * next-step tab navigation message. No opens a three-button dialog. Its callbacks publish a
 * previous-step message back to SignBankSelectionViewModel, do nothing, or record that no signing
 * bank is used and then navigate to the OTP tab bar.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.Tabs
{
    public class SignBankLoginPossibilityViewModel : BaseTabViewModel
    {
        private readonly IOnboardingService _onboardingService;
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// _bankName and _imageResourceBank only feed SetProperty's change check and notification;
        /// the getters never read them.
        /// </summary>
        private string _bankName;
        private string _imageResourceBank;
        /// <summary>
        /// Backing field for LoaderTask, which holds the running no-signing-bank request so the
        /// view can bind to its state.
        /// </summary>
        private MvxNotifyTask _loaderTask;

        public static string AnalyticsComponentName { get => ScreenAnalytics.SignBankLoginPossibility; }

        public string BankName
        {
            // Reads the shared static value, so a bank picked on the selection tab shows here
            // without being copied into this instance.
            get => OnlineOnboardingOverviewViewModel.BankName;
            set
            {
                OnlineOnboardingOverviewViewModel.BankName = value;
                SetProperty(ref _bankName, value);
                // BodyText embeds BankName, so its binding has to refresh whenever the name
                // changes.
                RaisePropertyChanged(() => BodyText);
            }
        }

        public string ImageResourceBank
        {
            get => OnlineOnboardingOverviewViewModel.BankImageUrl;
            set
            {
                OnlineOnboardingOverviewViewModel.BankImageUrl = value;
                SetProperty(ref _imageResourceBank, value, nameof(ImageResourceBank));
                RaisePropertyChanged(() => ImageResourceBank);
            }
        }

        public MvxNotifyTask LoaderTask { get => _loaderTask; set => SetProperty(ref _loaderTask, value); }

        public string ImageResourceBankEquation
        {
            get => "bank_sign_equation";
        }

        public string ButtonNoText
        {
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_login_possiblility_button_no, TextType.Action);
        }

        public string ButtonYesText
        {
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_login_possiblility_button_yes, TextType.Action);
        }

        public string BodyText
        {
            // The current shared bank name is the format argument, so the text is rebuilt from it
            // on every read.
            get => TextService.Format(Messages.Messages.onboarding_sign_bank_login_possiblility_body, TextType.Body, BankName);
        }

        public IMvxAsyncCommand ButtonNoClickedCommand
        {
            // Each read creates a new command around the handler; no instance is cached.
            get => new MvxAsyncCommand(ExecuteButtonNoClickedCommandAsync);
        }

        public IMvxAsyncCommand ButtonYesClickedCommand
        {
            get => new MvxAsyncCommand(ExecuteButtonYesClickedCommandAsync);
        }

        public SignBankLoginPossibilityViewModel(IOnboardingService onboardingService,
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

        /// <summary>
        /// The selection tab assigns the shared name and image directly on
        /// OnlineOnboardingOverviewViewModel, which raises no notification on this instance. These
        /// two raises make the bound views pick up the current values when the tab is shown.
        /// </summary>
        public override void TabAppeared()
        {
            base.TabAppeared();
            RaisePropertyChanged(() => BodyText);
            RaisePropertyChanged(() => ImageResourceBank);
        }

        private async Task ExecuteButtonNoClickedCommandAsync()
        {
            // HasListItem and ListItemText both depend on the shared remaining-process text. A
            // null or empty value hides the list item and leaves its text empty; any other value
            // is shown as is.
            DialogSettings settings = new DialogSettings
            {
                TitleText = TextService.Format(Messages.Messages.onboarding_sign_bank_login_possiblility_dialog_title, TextType.Title),
                BodyText = TextService.Format(Messages.Messages.onboarding_sign_bank_login_possiblility_dialog_body, TextType.Body),
                PositiveButtonText = TextService.Format(Messages.Messages.onboarding_sign_bank_login_possiblility_dialog_positive_action, TextType.Action),
                NegativeButtonText = TextService.Format(Messages.Messages.onboarding_sign_bank_login_possiblility_dialog_negative_action, TextType.Action),
                NeutralButtonText = TextService.Format(Messages.Messages.onboarding_sign_bank_login_possiblility_dialog_neutral_action, TextType.Action),
                HasListItem = !string.IsNullOrEmpty(OnlineOnboardingOverviewViewModel.OnboardingProcessRemainingText),
                ListItemText = !string.IsNullOrEmpty(OnlineOnboardingOverviewViewModel.OnboardingProcessRemainingText) ? OnlineOnboardingOverviewViewModel.OnboardingProcessRemainingText : string.Empty
            };

            // The callbacks are passed in the order change bank, cancel, use SMS, and the command
            // finishes when the dialog service's task does.
            await _dialogService.ShowTripleButtonDialog(settings, OnDialogChangeBankButtonClicked, OnDialogCancelButtonClicked, OnDialogUseSmsButtonClicked);
        }

        private Task ExecuteButtonYesClickedCommandAsync()
        {
            // Every analytics event on this screen shares the component name, step id and flow
            // name and differs only in the final value.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.4", AnalyticsEvents.value_step_flow_name_sign, AnalyticsEvents.value_yes);
            // Moving on is done by publishing a message with this view model as sender, not by
            // navigating directly.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });
            return Task.CompletedTask;
        }

        Task OnDialogChangeBankButtonClicked(bool isChecked)
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.4", AnalyticsEvents.value_step_flow_name_sign, AnalyticsEvents.value_no_change_bank);
            // PreviousStepToNavigateTo names the selection tab as the step to return to, so the
            // user can pick another bank.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.PreviousStep,
                PreviousStepToNavigateTo = typeof(SignBankSelectionViewModel)
            });
            return Task.CompletedTask;
        }

        Task OnDialogCancelButtonClicked(bool isChecked)
        {
            // Cancel does nothing beyond completing.
            return Task.CompletedTask;
        }

        Task OnDialogUseSmsButtonClicked()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.4", AnalyticsEvents.value_step_flow_name_sign, AnalyticsEvents.value_no_use_sms);
            // The request is wrapped in an MvxNotifyTask and not awaited, so this callback returns
            // at once while LoaderTask exposes the request's progress to the view.
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await _onboardingService.SetNoSigningBankAsync(OnSetNoSigningBankSucces, OnSetNoSigningBankFailure);
            });
            return Task.CompletedTask;
        }

        Task OnSetNoSigningBankSucces()
        {
            // Leaves the tab flow by navigating to the OTP tab bar view model.
            return NavigationService.Navigate<OTPTabBarViewModel>();
        }

        async Task OnSetNoSigningBankFailure(ServiceStatus serviceStatus)
        {
            // The error handler runs on the main thread and receives the name of the failed
            // service method with the status.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.SetNoSigningBankAsync));
            });
        }
    }
}
