/*
 * Runs the last signing tab, which shows the chosen bank, lets the user go back to pick another
 * bank, and starts signing. The sign button sets off a chain of callbacks. SelectSignMethodAsync
 * with Idin runs first, then SubmitAdminStepAsync with Sign, then GetSignUrlAsync, and the
 * returned URL opens in an external browser. Each step runs only when the step before it reports
 * Success. The blocking loader turns on before the chain starts, and every failure or non-success
 * branch turns it off. Bank name and bank image live in static properties on
 * OnlineOnboardingOverviewViewModel, so other tabs share them.
 */
using System;
using Microsoft.Maui.ApplicationModel;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using System.Linq.Expressions;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.Tabs
{
    public class SignFinishSubViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        /// <summary>
        /// A static, writable field used as the component name in every analytics event and
        /// general-error toast this tab sends.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.SignFinish;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        private string _bankName;
        private string _imageResourceBank;
        /// <summary>
        /// Backs ShowBlockingLoader; it is true while the sign chain waits on the service.
        /// </summary>
        private bool _showBlockingLoader;

        public string TitleText => TextService.Format(Messages.Messages.onboarding_sign_finish_title, TextType.Title);
        /// <summary>
        /// BankName is put into the body text, so BodyText is raised again whenever BankName is set
        /// and whenever the tab appears.
        /// </summary>
        public string BodyText => TextService.Format(Messages.Messages.onboarding_sign_finish_body, TextType.Body, BankName);
        public string ButtonText => TextService.Format(Messages.Messages.onboarding_sign_finish_button_action, TextType.Action);
        public string ButtonBankText => TextService.Format(Messages.Messages.onboarding_sign_finish_button_bank_action, TextType.Action);
        public string ImageResourceBankEquation => "bank_sign_equation";

        // Commands
        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);
        /// <summary>
        /// Each read of either command property builds a new MvxAsyncCommand, so no command
        /// instance is shared between reads.
        /// </summary>
        public IMvxAsyncCommand ButtonChangeBankClickedCommand => new MvxAsyncCommand(ExecuteButtonChangeBankClickedCommandAsync);

        public string BankName
        {
            // Reads the shared static value rather than _bankName, so a bank set on another tab
            // shows here without this setter running.
            get => OnlineOnboardingOverviewViewModel.BankName;
            set
            {
                // The shared store is written first so the getter already returns the new value
                // when SetProperty raises the change for BankName.
                OnlineOnboardingOverviewViewModel.BankName = value;
                SetProperty(ref this._bankName, value);
                // The body embeds the bank name, so it has to be refreshed along with it.
                RaisePropertyChanged(() => BodyText);
            }
        }

        public string ImageResourceBank
        {
            // Like BankName, this reads the shared static image value rather than the local field.
            get => OnlineOnboardingOverviewViewModel.BankImageUrl;
            set
            {
                OnlineOnboardingOverviewViewModel.BankImageUrl = value;
                SetProperty(ref this._imageResourceBank, value);
                RaisePropertyChanged(() => ImageResourceBank);
            }
        }

        public bool IsAlternative => true;
        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                SetProperty(ref _showBlockingLoader, value);
            }
        }


        public override void TabAppeared()
        {
            base.TabAppeared();

            // The getters read static values that another tab may have changed while this tab was
            // hidden, and nothing raises a change for them then, so both are raised here when the
            // tab appears.
            RaisePropertyChanged(() => BodyText);
            RaisePropertyChanged(() => ImageResourceBank);
        }

        public SignFinishSubViewModel(IMvxMessenger mvxMessenger,
                                        IOnboardingService onboardingService,
                                        IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// First link of the sign chain. Its result comes back through OnSelectSignMethodSuccess or
        /// OnSelectSignMethodFailure, not through a return value.
        /// </summary>
        private async Task ExecuteButtonClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.5", AnalyticsEvents.value_step_flow_name_sign, "open website to sign");
            // Turned on before the service call. The branches that continue the chain leave it on,
            // and OnGetSignUrlSuccess or any error branch turns it off.
            ShowBlockingLoader = true;
            await _onboardingService.SelectSignMethodAsync(SignMethodType.Idin, OnSelectSignMethodSuccess, OnSelectSignMethodFailure);
        }

        private Task ExecuteButtonChangeBankClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.5", AnalyticsEvents.value_step_flow_name_sign, "change bank");
            // Asks the tab host to step back to the bank selection tab named by
            // PreviousStepToNavigateTo rather than just the previous tab.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.PreviousStep,
                PreviousStepToNavigateTo = typeof(SignBankSelectionViewModel)
            });
            return Task.CompletedTask;
        }

        private async Task OnSelectSignMethodSuccess(AdminFlowSignSelectResult result)
        {

            // A reply that is not Success ends the chain here; the loader goes off and a
            // general-error toast shows instead of the submit step running.
            if (result == AdminFlowSignSelectResult.Success)
            {
                // The loader stays on here, because the chain goes on to SubmitAdminStepAsync.
                await _onboardingService.SubmitAdminStepAsync(AdminSubmitType.Sign, OnSubmitSuccess, OnSubmitFailure);
            }
            else
            {
                ShowBlockingLoader = false;
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSelectSignMethodSuccess));
            }
        }

        private async Task OnSelectSignMethodFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            // The error handler runs on the main thread, since the callback may arrive on another
            // thread and the handler may show UI.
            await InvokeOnMainThreadAsync(async () => {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.SelectSignMethodAsync));
            });
        }

        private async Task OnSubmitSuccess(AdminSubmitResult result)
        {
            // Only a Success result goes on to fetch the sign URL; any other result hides the
            // loader and shows a general-error toast.
            if (result == AdminSubmitResult.Success)
            {
                await _onboardingService.GetSignUrlAsync(OnGetSignUrlSuccess, OnGetSignUrlFailure);
            }
            else
            {
                ShowBlockingLoader = false;
                await InvokeOnMainThreadAsync(async () =>
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSubmitSuccess));
                });
            }
        }

        private async Task OnSubmitFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            await InvokeOnMainThreadAsync(async () => {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.SubmitAdminStepAsync));
            });
        }

        private async Task OnGetSignUrlFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            await InvokeOnMainThreadAsync(async () => {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IOnboardingService.GetSignUrlAsync));
            });
        }

        private async Task OnGetSignUrlSuccess(string url)
        {
            // The loader is turned off before anything else, so every outcome of the URL fetch
            // clears it.
            ShowBlockingLoader = false;
            if (!string.IsNullOrEmpty(url))
            {
                // 500 delay needed to make sure the indicator shows on page
                await Task.Delay(500);
                // Opens the URL outside the app, with ButtonText passed as the title. A false
                // result from BrowserUtils.OpenAsync shows a general-error toast.
                var success = await BrowserUtils.OpenAsync(url, ButtonText, BrowserLaunchMode.External);
                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetSignUrlSuccess));
                }
            }
            else
            {
                // A null or empty URL counts as an error, so no browser opens and a toast shows on
                // the main thread.
                await InvokeOnMainThreadAsync(async () => {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetSignUrlSuccess));
                });
            }
        }
    }
}
