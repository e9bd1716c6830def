/*
 * Backs a modal that lists banks and lets the user switch to another one. Initialize shows the
 * blocking loader and starts the bank load through the onboarding service. The load's success
 * callback fills BankItems, and its error callback hands the status to the error handling service;
 * both hide the loader. Tapping a bank runs SelectBankAsync with separate success and failure
 * callbacks, then closes the modal and returns either the bank or null. ShowBlockingLoader is
 * shared by both flows and is cleared inside each callback.
 */
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Services;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.Styles.Modals.ModalStyles;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Text;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign
{
    /// <summary>
    /// BankInfo is both the navigation parameter type and the result type; the result is the value
    /// NavigationService.Close hands back to the opener.
    /// </summary>
    public class SignChangeBankModalViewModel : BaseViewModel, IMvxViewModel<BankInfo, BankInfo>
    {
        /// <summary>
        /// Analytics event keys sent when the bank list load, or a bank change, succeeds or fails.
        /// </summary>
        private const string _analyticsGetBankInfoSuccess = "signchangebank.info.load.bankinfo.success";
        private const string _analyticsGetBankInfoError = "signchangebank.info.load.bankinfo.error";
        private const string _analyticsKeyChangeBankError = "signchangebank.item.change.bank.error";
        private const string _analyticsKeyChangeBankSuccess = "signchangebank.item.change.bank.success";


        /// <summary>
        /// Returned by GetAnalyticsComponentName to tag this screen's analytics.
        /// </summary>
        public const string AnalyticsComponentName = "signchangebank";

        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;


        public string HeaderTitleText => TextService.Get("onboarding.sign.change.bank.title", TextType.Label);
        public string ImageResourceClose => "basic_close";
        public System.Drawing.Color PageBackgroundColor => ModalStyle.BackgroundColor;
        public System.Drawing.Color HeaderTextColor => ColorSetsBrand.BrandSet1;
        public System.Drawing.Color DividerColor => ColorSetsShady.ShadySet1;

        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);
        public IMvxAsyncCommand<BankInfo> BankSelectedClickCommand => new MvxAsyncCommand<BankInfo>(ExecuteChangeBankClickCommandAsync);

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        private string _bankName;
        public string BankName
        {
            get => _bankName;
            set
            {
                _bankName = value;
                RaisePropertyChanged(()=> BankName);
            }
        }

        private string _bankImage;
        public string BankImage
        {
            get => _bankImage;
            set
            {
                _bankImage = value;
                RaisePropertyChanged(()=> BankImage);
            }
        }

        /// <summary>
        /// Set true at the start of each service call and set back to false inside its success or
        /// failure callback, not after the await.
        /// </summary>
        private bool _showBlockingLoader;
        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set => SetProperty(ref _showBlockingLoader, value);
        }

        /// <summary>
        /// The reference is read-only; its contents are swapped in place with ReplaceWith, so
        /// bindings to this collection stay attached.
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

        public SignChangeBankModalViewModel(IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public void Prepare(BankInfo parameter)
        {

        }

        public async override Task Initialize()
        {
            await base.Initialize();
            ShowBlockingLoader = true;
            LoaderTask = MvxNotifyTask.Create(() => _onboardingService.GetBanksAsync(GetBanksSuccess, GetBanksError));
            await LoaderTask.Task;
        }

        private async Task GetBanksSuccess(System.Collections.Generic.List<BankInfo> bankInfos)
        {
            AnalyticsService.Send(_analyticsGetBankInfoSuccess);
            ShowBlockingLoader = false;
            // The collection is changed on the main thread, where the view observes its change
            // notifications.
            await InvokeOnMainThreadAsync(() =>
            {
                // A null list leaves any earlier items in place rather than clearing them.
                if (bankInfos is object)
                {
                    BankItems.ReplaceWith(bankInfos);
                }
            });
        }

        /// <summary>
        /// Unlike the change-bank failure path, this error handling call is not dispatched to the
        /// main thread.
        /// </summary>
        private async Task GetBanksError(ServiceStatus serviceStatus)
        {
            AnalyticsService.Send(_analyticsGetBankInfoError);
            ShowBlockingLoader = false;
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
        }

        private async Task ExecuteCloseCommandAsync()
        {
            // Closing with null gives the same result as a failed selection, so the opener cannot
            // tell a dismissal from a failure.
            await NavigationService.Close(this, (BankInfo)null);
        }

        /// <summary>
        /// The modal closes after the service call returns whether selection succeeded or failed,
        /// and it hands back the tapped item only when selection succeeded, otherwise null.
        /// </summary>
        private async Task ExecuteChangeBankClickCommandAsync(BankInfo item)
        {
            ShowBlockingLoader = true;
            // The success lambda captures this flag. It is read only after SelectBankAsync's task
            // is awaited, so it shows success only if the service has run that callback by then.
            // Example: a bank is tapped, the success callback runs, changed becomes true, and
            // Close returns that bank.
            var changed = false;
            await _onboardingService
                .SelectBankAsync(item, () => { changed = true; return OnChangeBankSucces(); }, OnChangeBankFailure);
            await NavigationService.Close(this, changed ? item : (BankInfo)null);
        }

        private Task OnChangeBankSucces()
        {
            AnalyticsService.Send(_analyticsKeyChangeBankSuccess);
            ShowBlockingLoader = false;
            return Task.CompletedTask;
        }

        private async Task OnChangeBankFailure(ServiceStatus serviceStatus)
        {
            AnalyticsService.Send(_analyticsKeyChangeBankError);
            ShowBlockingLoader = false;
            // The error handling call is dispatched to the main thread and awaited there.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
            });
        }

    }
}
