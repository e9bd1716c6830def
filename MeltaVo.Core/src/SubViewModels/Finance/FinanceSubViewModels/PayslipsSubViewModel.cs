/*
 * Drives the employee payslip list: it fetches payslips from FinanceService in pages of ten,
 * flattens the returned weeks into one list sorted newest first, keeps it in _serverPayslips and
 * publishes it through FinanceItems. Loading more asks the service again for the current count
 * plus ten, and the fresh result replaces the old list. Each load, load-more or error clears the
 * busy flags and raises OnFinishedLoadingMorePayslips. A filter swaps FinanceItems for one payment
 * week's payslips while _serverPayslips stays intact for RemoveFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events;
using MeltaVo.Core.ViewModels;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels
{
    [AllowedUserRole(UserRole.Employee)]
    public class PayslipsSubViewModel :
        DocumentDownloadingFinanceSubViewModel<Payslip>,
        ITranslatedViewModel
    {

        #region Analytics

        /// <summary>
        /// Joined with dots into analytics keys, for example payslip.button.download.click for a
        /// download.
        /// </summary>
        public const string AnalyticsComponentName = "payslip";
        private const string AnalyticsControlType = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityDownload = "download";
        private const string AnalyticsFunctionalityShare = "share";
        private const string AnalyticsFunctionalityCloseFilter = "closefilter";

        #endregion

        #region Constants

        /// <summary>
        /// Page size: the first load asks for 10 payslips, and each load-more asks for 10 more than
        /// are already held.
        /// </summary>
        private const int _maxResult = 10;

        private const string TranslationKeyLoadMore = "payslips.loadmore.text";
        private const string TextKeyError = "payslips.unknown.error";
        private const string TextKeyNotFound = "payslips.no.results.text";
        private const string TextKeyRetrieving = "payslips.retreiving.text";
        private const string TextKeyPreparing = "payslips.sharing.document";

        #endregion

        #region Private & protected fields

        private bool _isFetchingMore = false;
        /// <summary>
        /// Set when a response shows the server has no further payslips. RemoveFilter restores
        /// LoadMoreDisabled from it, since filtering forces that flag on.
        /// </summary>
        private bool _hasNothingToLoadMore = true;
        /// <summary>
        /// Unfiltered payslips from the last successful load. Filtering never touches it, and its
        /// count decides how errors are shown and how many payslips to request next.
        /// </summary>
        private List<Payslip> _serverPayslips = new List<Payslip>();

        private bool _initiallyLoaded = false;
        private bool _loadMoreDisabled = true;

        private string _loadingMoreText;

        private IMvxCommand mExecuteSharePayslipCommand;

        public Payslip SelectedPayslip;

        #endregion

        #region Events


        /// <summary>
        /// Raised after a load, load-more or loading error so the view can end its load-more state.
        /// hasMore tells the view whether to offer another page.
        /// </summary>
        public event EventHandler<FinanceMoreResultsLoadedEventArgs> OnFinishedLoadingMorePayslips;

        #endregion

        #region Override

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Created lazily. Its handler only sends the share analytics event with the given title.
        /// </summary>
        public IMvxCommand SharePayslipCommand => mExecuteSharePayslipCommand ??
                                                  (mExecuteSharePayslipCommand = new MvxCommand<string>(HandleSharePayslipCommand));

        protected override string RetreivingDataText => Text.Get(TextKeyRetrieving);

        public override string DownloadingDocumentText => Text.Get("payslips.downloading.document");

        public override string PreparingDocumentText => Text.Get(TextKeyPreparing);

        public override string OpenDocumentTitle => Text.Get("payslips.openfile.selection.title");

        #endregion

        #region Public properties

        public string LoadingMoreText
        {
            get => _loadingMoreText;
            private set
            {
                _loadingMoreText = value;
                RaisePropertyChanged(() => LoadingMoreText);
            }
        }

        /// <summary>
        /// True while a load-more request runs. SetPayslips and HandleLoadingError set it back to
        /// false when they finish.
        /// </summary>
        public bool IsFetchingMoreMessages
        {
            get => _isFetchingMore;
            private set
            {
                _isFetchingMore = value;
                RaisePropertyChanged(() => IsFetchingMoreMessages);
            }
        }
        #endregion

        #region Constructors + Reloading - Loading data

        public override void Start()
        {
            base.Start();
            LoadTranslations();
        }

        public void OnLanguageChanged(LanguageType newLanguage) => LoadTranslations();

        public void LoadTranslations()
        {
            LoadingMoreText = Text.Get(TranslationKeyLoadMore);
        }

        protected override async Task LoadFinanceData(bool showInlineLoadingMessage)
        {
            // A reload would overwrite the filtered FinanceItems, so only the busy flags are
            // cleared.
            if (IsFiltered) //When filter is applied, do not reload
            {
                IsRefreshing = false;
                IsLoading = false;
                return;
            }

            FeedbackMessage = Text.Get(TextKeyRetrieving);
            ShowMessage = showInlineLoadingMessage;

            // Cleared before each fetch so a status from an earlier failure does not linger.
            // HandleLoadingError sets it again on failure.
            LastServiceStatus = ServiceStatus.Success;
            IsLoading = true;
            // && binds tighter than ||. So this counts as a refresh if data was loaded once or
            // payslips are already held, and as a first load otherwise.
            IsRefreshing = LoadedDataOnce || _serverPayslips != null && _serverPayslips.Count > 0;
            await FinanceService.GetPayslipsAsync(_maxResult, (data) =>
            {
                // data is the list of payslip weeks, so this compares the number of weeks with the
                // page size. For example, 7 weeks against 10 disables load more, while 10 or more
                // leaves it on.
                _hasNothingToLoadMore = data.Count < _maxResult;
                LoadMoreDisabled = _hasNothingToLoadMore;
                SetPayslips(data);
                return Task.CompletedTask;
            }, HandleLoadingError);
        }

        #endregion

        #region Load more logic

        private IMvxCommand _loadMoreCommand;

        public IMvxCommand LoadMoreCommand => _loadMoreCommand ??
                                              (_loadMoreCommand = new MvxAsyncCommand(ExecuteLoadMoreCommand));

        private async Task ExecuteLoadMoreCommand()
        {
            // A running load or refresh replaces the list anyway, so a load-more tap during it is
            // dropped.
            if (IsLoading)
            {
                return;
            }

            // With fewer than 10 items shown there is no further page, so the view is told at
            // once. If FinanceItems is null, the lifted comparison is false and only
            // LoadMoreDisabled decides.
            if (FinanceItems?.Count < _maxResult || LoadMoreDisabled)
            {
                InvokeOnMainThread(() =>
                {
                    OnFinishedLoadingMorePayslips?
                        .Invoke(
                            null,
                            new FinanceMoreResultsLoadedEventArgs(true, string.Empty, false,
                                new List<Payslip>()));
                });
                return;
            }

            IsFetchingMoreMessages = true;

            // The service is asked for everything again with a larger cap rather than an offset.
            // For example, with 20 payslips held this requests 30.
            var nextPayslips = _serverPayslips.Count() + _maxResult;

            await FinanceService
                .GetPayslipsAsync(
                    nextPayslips,
                    async (data) =>
                    {
                        await SetPayslips(data, true);
                    },
                    HandleLoadingError);
        }

        private void RaiseFinishedLoadingMorePayslips(bool succeeded, string message, bool hasMore, List<Payslip> addedPayslips)
        {
            OnFinishedLoadingMorePayslips?
                .Invoke(
                    this,
                    new FinanceMoreResultsLoadedEventArgs(succeeded, message, hasMore, addedPayslips));
        }

        #endregion

        #region Handling data retreival

        /// <summary>
        /// Shared failure callback for the first load and for load-more. On an invalid token it
        /// navigates to the token-expired view and then carries on.
        /// </summary>
        private async Task HandleLoadingError(ServiceStatus status)
        {
            SendAnalyticsForReloadError(status);

            if (status == ServiceStatus.InvalidToken)
            {
                await NavigateToTokenExpiredView();
            }

            FeedbackMessage = GetTranslatedErrorMessage(status);
            LastServiceStatus = status;
            // With nothing loaded, the error text is shown inline. With payslips on screen, they
            // stay visible and the error goes to HandleErrorServiceResponse.
            if (_serverPayslips.Count < 1)
            {
                ShowMessage = true;
            }
            else
            {
                ShowMessage = false;
                await HandleErrorServiceResponse(status); //Error handling. Notifies about errors for the user
            }

            HasItemsToShow = !_serverPayslips.IsNullOrEmpty();
            IsRefreshing = false;
            IsLoading = false;
            IsFetchingMoreMessages = false;
            // hasMore is true so the view keeps load more available for a retry.
            RaiseFinishedLoadingMorePayslips(false, FeedbackMessage, true, new List<Payslip>());
        }

        /// <summary>
        /// Turns the returned weeks into the displayed list and ends the load in progress.
        /// fromLoadMore is true only when called from ExecuteLoadMoreCommand.
        /// </summary>
        private async Task SetPayslips(List<PayslipWeek> payslipWeeks, bool fromLoadMore = false)
        {
            UpdateRefreshedTime();

            int financeItemsReceived = 0;
            foreach (var item in payslipWeeks)
            {
                financeItemsReceived += item.Payslips.Count;
            }
            // If a load-more response holds as many payslips as are already shown, the larger
            // request found nothing new, so load more is turned off.
            if (fromLoadMore && financeItemsReceived == FinanceItems?.Count)
            {
                _hasNothingToLoadMore = true;
                LoadMoreDisabled = _hasNothingToLoadMore;
            }

            var payslips = new List<Payslip>();
            foreach (var week in payslipWeeks)
            {
                payslips.AddRange(week.Payslips);
            }
            // The weeks are flattened first, so payslips from different weeks are ordered only by
            // CreationDate, newest first.
            payslips = payslips.OrderByDescending(i => i.CreationDate).ToList();

            if (!InitiallyLoaded)
            {
                InitiallyLoaded = true;
            }

            // This counts weeks, so a week with no payslips still sets HasItemsToShow.
            HasItemsToShow = payslipWeeks.Count > 0;
            // The not-found text is set on every success but shown only when ShowMessage becomes
            // true, that is, when no payslips came back.
            FeedbackMessage = Text.Get(TextKeyNotFound);
            LastServiceStatus = ServiceStatus.Success;

            // The list is replaced, not appended to, because each load-more response already
            // contains the earlier payslips.
            _serverPayslips = payslips;

            await InvokeOnMainThreadAsync(() =>
            {
                FinanceItems = _serverPayslips;
                ShowMessage = payslips.Count < 1;

                IsRefreshing = false;
                IsLoading = false;
                IsFetchingMoreMessages = false;

                // Passes the whole sorted list as the added payslips, with hasMore taken from
                // LoadMoreDisabled as just updated.
                RaiseFinishedLoadingMorePayslips(true, string.Empty, !LoadMoreDisabled, payslips);
            }, true);
        }
        #endregion

        #region Handle document download 

        /// <summary>
        /// Sends the download analytics event with the payslip's period label, then fetches the
        /// document by id. SelectedPayslip and DocumentName are set first, so they already describe
        /// this payslip when onSuccess or onFailure runs.
        /// </summary>
        protected override async Task DownloadDocument(Payslip item, Func<string, Task> onSuccess,
            Func<ServiceStatus, Task> onFailure)
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType,
                AnalyticsFunctionalityDownload, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey,
                new AnalyticsOverrideDictionary {{"override.label", item.PeriodvalueLabel}});

            SelectedPayslip = item;
            DocumentName = item.PeriodvalueLabel;
            await FinanceService.GetPayslipAsync(item.DocumentId, onSuccess, onFailure);
        }

        #endregion


        #region Filter Logic

        public bool InitiallyLoaded
        {
            get => _initiallyLoaded;
            private set
            {
                _initiallyLoaded = value;
                RaisePropertyChanged(() => InitiallyLoaded);
            }
        }

        public bool LoadMoreDisabled
        {
            get => _loadMoreDisabled;
            set
            {
                _loadMoreDisabled = value;
                RaisePropertyChanged(() => LoadMoreDisabled);
            }
        }

        /// <summary>
        /// Shows only one payment week's payslips, ordered by fiscal year and then period, newest
        /// first. _serverPayslips is kept for RemoveFilter, and load more stays disabled while
        /// filtered.
        /// </summary>
        public void StartFiltering(PaymentWeek paymentWeek)
        {
            IsFiltered = true;
            LoadMoreDisabled = true;
            FilterText = Text.Get("payslips.filtered.text");
            var payslips = paymentWeek.Payslips.OrderByDescending(i => i.FiscalYear).ThenByDescending(i => i.Period).ToList();
            FinanceItems = payslips;
        }

        /// <summary>
        /// Restores the unfiltered list. If none was ever loaded, it starts the initial load
        /// instead; otherwise load more returns to the state the last response left.
        /// </summary>
        public void RemoveFilter()
        {
            IsFiltered = false;
            FinanceItems = _serverPayslips;
            if (_serverPayslips.IsNullOrEmpty())
            {
                InitialLoadCommand.Execute();
            }
            else
            {
                LoadMoreDisabled = _hasNothingToLoadMore;
            }

            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType,
                AnalyticsFunctionalityCloseFilter, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

        }
        #endregion

        #region Handle sharing

        public void HandleSharePayslipCommand(string title)
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType,
                AnalyticsFunctionalityShare, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary {{"override.label", title}});

        }

        #endregion



    }
}
