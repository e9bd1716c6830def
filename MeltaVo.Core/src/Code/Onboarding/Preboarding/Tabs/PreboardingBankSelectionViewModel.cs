/*
 * Drives a preboarding tab where the user picks a bank from a list loaded at start. Initialize
 * shows the blocking loader and starts GetBanksAsync. The load's success callback fills BankItems,
 * and its error callback passes the status to the error handling service; both hide the loader.
 * Selecting a bank records its name on OnlineOnboardingOverviewViewModel and calls
 * SelectBankAsync. On success, a messenger message moves the tab flow to the next step; on
 * failure, the error is handled. A missing-bank link opens a two-button dialog whose positive
 * button navigates to the offline process. An explanation link opens a separate explanation
 * screen.
 */
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Services;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Onboarding.Online.Overview;

namespace MeltaVo.Core.Code.Onboarding.Preboarding.Tabs
{
    public class PreboardingBankSelectionViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Analytics event keys, each sent by its matching handler below.
        /// </summary>
        private const string _analyticsKeyViewExplanation = "preboardingbankselection.textfield.explanation.click"; 
        private const string _analyticsKeySelectBankSuccess = "preboardingbankselection.item.select.bank.success";
        private const string _analyticsKeySelectBankError = "preboardingbankselection.item.select.bank.error";
        private const string _analyticsKeyDialogNegativeButton = "preboardingbankselection.dialog.negative.click";
        private const string _analyticsKeyDialogPositiveButton = "preboardingbankselection.dialog.positive.click";
        private const string _analyticsGetBankInfoSuccess = "preboardingbankselection.info.load.bankinfo.success";
        private const string _analyticsGetBankInfoError = "preboardingbankselection.info.load.bankinfo.error";

        /// <summary>
        /// Returned by GetAnalyticsComponentName as this screen's analytics tag.
        /// </summary>
        public const string AnalyticsComponentName = "preboardingbankselection";

        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;


        public string BodyText => TextService.Get("preboarding.bank.selection.body", TextType.Body);
        public string BankExplanationText => TextService.Get("preboarding.bank.selection.explanation.action", TextType.Action);
        public string MissingBankText => TextService.Get("preboarding.bank.selection.missing.action", TextType.Action);
        public string DialogTitle => TextService.Get("preboarding.bank.selection.dialog.title", TextType.Title);
        public string DialogBody => TextService.Get("preboarding.bank.selection.dialog.body", TextType.Body);
        /// <summary>
        /// The dialog texts are fetched from TextService on each read and copied into
        /// DialogSettings when the missing-bank dialog opens.
        /// </summary>
        public string DialogPositiveButton => TextService.Get("preboarding.bank.selection.dialog.postive.action", TextType.Action);
        public string DialogNegativeButton => TextService.Get("preboarding.bank.selection.dialog.negative.action", TextType.Action);

        public string ListItemLeftImageResource => "basic_help";
        public string ListItemRightImageResource => "arrows_chevron_right";
        public System.Drawing.Color NavigationItemColor => ColorSetsBrand.BrandSet1;
        public bool ReverseDialogButtonOrder => true;

        /// <summary>
        /// Raised at the start of the bank load and of bank selection, and cleared inside each
        /// callback rather than after the awaited call.
        /// </summary>
        private bool _showBlockingLoader;
        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set => SetProperty(ref _showBlockingLoader, value);
        }

        public IMvxAsyncCommand BankExplanationTextClickCommand => new MvxAsyncCommand(ExecuteBankExplanationTextClickCommand);
        public IMvxAsyncCommand MissingBankClickCommand => new MvxAsyncCommand(ExecuteMissingBankClickCommandAsync);
        public IMvxAsyncCommand<BankInfo> BankSelectedClickCommand
            => new MvxAsyncCommand<BankInfo>(ExecuteBankSelectedClickCommand);

        /// <summary>
        /// Kept as one instance whose contents are replaced, so bindings stay attached.
        /// </summary>
        public MvxObservableCollection<BankInfo> BankItems { get; } = new MvxObservableCollection<BankInfo>();

        private MvxNotifyTask _loaderTask;

        /// <summary>
        /// The task that loads the banks; the view shows its loader while it runs.
        /// </summary>
        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            private set => SetProperty(ref _loaderTask, value);
        }

        public PreboardingBankSelectionViewModel(IOnboardingService onboardingService, IMvxMessenger mvxMessenger
            , IDialogService dialogService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _onboardingService = onboardingService;
            _mvxMessenger = mvxMessenger;
            _dialogService = dialogService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public async override Task Initialize()
        {
            await base.Initialize();
            ShowBlockingLoader = true;
            // Success and error callbacks are handed to the service instead of awaiting a result,
            // so the loader and list updates happen inside them.
            LoaderTask = MvxNotifyTask.Create(() => _onboardingService.GetBanksAsync(GetBanksSuccess, GetBanksError));
            await LoaderTask.Task;
        }

        private async Task GetBanksSuccess(List<BankInfo> bankInfos)
        {
            AnalyticsService.Send(_analyticsGetBankInfoSuccess);
            ShowBlockingLoader = false;
            // List changes run on the main thread, where the view observes the collection; a null
            // list leaves existing items unchanged.
            await InvokeOnMainThreadAsync(() =>
            {
                if (bankInfos is object)
                {
                    BankItems.ReplaceWith(bankInfos);
                }
            });
        }

        private async Task GetBanksError(ServiceStatus serviceStatus)
        {
            AnalyticsService.Send(_analyticsGetBankInfoError);
            ShowBlockingLoader = false;
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
        }

        private async Task ExecuteMissingBankClickCommandAsync()
        {
            // The outcome is handled in the two button callbacks, not by this method.
            await _dialogService.ShowDoubleButtonDialog(new DialogSettings
            {
                TitleText = DialogTitle,
                BodyText = DialogBody,
                PositiveButtonText = DialogPositiveButton,
                NegativeButtonText = DialogNegativeButton
            }, OnDialogPositiveButtonClicked, OnDialogNegativeButtonClicked, null, true);
        }

        /// <summary>
        /// The positive button leaves the bank selection flow and opens the offline preboarding
        /// screen with the OfflineProcess type.
        /// </summary>
        private async Task OnDialogPositiveButtonClicked(bool arg)
        {
            AnalyticsService.Send(_analyticsKeyDialogPositiveButton);
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);
        }

        /// <summary>
        /// The negative button only records analytics and stays on this tab.
        /// </summary>
        private Task OnDialogNegativeButtonClicked(bool arg)
        {
            AnalyticsService.Send(_analyticsKeyDialogNegativeButton);
            return Task.CompletedTask;
        }

        private async Task ExecuteBankSelectedClickCommand(BankInfo item)
        {
            // Stored before the service call, so the name is set even when selection later fails;
            // a null item stores null.
            OnlineOnboardingOverviewViewModel.BankName = item?.Name;
            ShowBlockingLoader = true;
            // The result arrives through the callbacks; nothing after this await changes state.
            await _onboardingService.SelectBankAsync(item, OnSelectBankSucces, OnSelectBankFailure);
        }

        private Task OnSelectBankSucces()
        {
            AnalyticsService.Send(_analyticsKeySelectBankSuccess);
            ShowBlockingLoader = false;
            // Moving to the next step is requested by a message rather than by navigation from
            // this view model.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });
            return Task.CompletedTask;
        }

        private async Task OnSelectBankFailure(ServiceStatus serviceStatus)
        {
            AnalyticsService.Send(_analyticsKeySelectBankError);
            ShowBlockingLoader = false;
            // The error handling call is dispatched to the main thread and awaited there.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
            });
        }

        /// <summary>
        /// Analytics are sent before navigating, so the click is recorded first.
        /// </summary>
        private async Task ExecuteBankExplanationTextClickCommand()
        {
            AnalyticsService.Send(_analyticsKeyViewExplanation);
            await NavigationService.Navigate<PreboardingBankSelectionExplanationViewModel>();
        }
    }
}
