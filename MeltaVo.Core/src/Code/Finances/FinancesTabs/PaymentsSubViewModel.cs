/*
 * Backs a paged list of payments shown in a finance tab. The first page is fetched once, on the
 * first appearance of the tab after Initialize, and again on every refresh. Both paths go through
 * GetPayments, which resets the list state and passes 0 as the start position to the finance
 * service. Its success and failure callbacks update bound properties on the main thread. Load-more
 * passes the current item count as the start position and appends the page it gets back. A paging
 * generation counter, bumped by every first-page load, lets a load-more page that returns after a
 * newer refresh be dropped; expanding or collapsing an item only sends analytics.
 */
using MileFen.Core.Common.Models;
using MileFen.Core.Extensions;
using MileFen.Core.Utils;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Finances.Common;
using MeltaVo.Core.Code.Finances.Common.FinanceService;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System.Threading.Tasks;
using IFinanceService = MeltaVo.Core.Code.Finances.Common.FinanceService.IFinanceService;

namespace MeltaVo.Core.Code.Finances.FinancesTabs
{
    public class PaymentsSubViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Empty-state text built from the payments empty-view message and formatted as body text
        /// by the base class's text service.
        /// </summary>
        public string EmptyViewDescriptionText =>
            this.TextService.Format(
                MeltaVo.Core.Messages.Messages.payments_emptyview_title,
                TextType.Body);

        public static string AnalyticsComponentName => ScreenAnalytics.FinancesPayment;

        public string ImageResourceEmptyView =>
            (string)new OpcoOverrideString(
                "payments_empty",
                string.Empty,
                "payments_empty");

        #region Properties

        /// <summary>
        /// A first-page load replaces the whole list, load-more appends to it, and a first-page
        /// failure clears it. Because the property has no setter, the view always stays bound to
        /// this one collection instance.
        /// </summary>
        public MvxObservableCollection<Payment> Items { get; } = new MvxObservableCollection<Payment>();

        private bool _isRefreshing = false;
        public bool IsRefreshing
        {
            get => this._isRefreshing;
            set
            {
                this._isRefreshing = value;
                this.RaisePropertyChanged(() => IsRefreshing);
            }
        }

        private bool _emptyViewEnabled = false;
        public bool EmptyViewEnabled
        {
            get => _emptyViewEnabled;
            set
            {
                _emptyViewEnabled = value;
                this.RaisePropertyChanged(() => EmptyViewEnabled);
            }
        }

        /// <summary>
        /// Recomputed after each loaded page. ExecuteLoadMoreAsync never reads it, so it only
        /// informs the bound view.
        /// </summary>
        private bool _enableLoadMore = false;
        public bool EnableLoadMore
        {
            get => _enableLoadMore;
            set
            {
                _enableLoadMore = value;
                this.RaisePropertyChanged(() => EnableLoadMore);
            }
        }

        /// <summary>
        /// Wraps the running load-more task so the view can bind to its completion and error state.
        /// Each load-more command run replaces it.
        /// </summary>
        private MvxNotifyTask _loadingMoreTask;
        public MvxNotifyTask LoadingMoreTask
        {
            get => _loadingMoreTask;
            private set => this.SetProperty(ref _loadingMoreTask, value);
        }

        #endregion

        #region Commands
        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(this.ExecuteRefreshCommandAsync);

        public IMvxAsyncCommand<System.Tuple<bool, Payment>> ExpansionChangedForItemCommand => new MvxAsyncCommand<System.Tuple<bool, Payment>>(this.ExecuteExpansionChangedForItemCommandAsync);

        /// <summary>
        /// Each run creates a new notify task around ExecuteLoadMoreAsync and publishes it through
        /// LoadingMoreTask. Overlapping runs are filtered inside ExecuteLoadMoreAsync, not here.
        /// </summary>
        public IMvxAsyncCommand LoadMoreCommand => MvxUtils.CreateAsyncCommand(() => LoadingMoreTask = MvxNotifyTask.Create(this.ExecuteLoadMoreAsync));

        #endregion

        #region Member Attributes
        private readonly IFinanceService _financeService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Set by Initialize and consumed by the first TabAppeared, so the first fetch waits until
        /// the tab is actually shown and happens once.
        /// </summary>
        private bool _shouldInitialize;
        /// <summary>
        /// Stops a second load-more from starting while one is still awaiting the service. It is
        /// cleared in a finally block, so it is also cleared when the call throws.
        /// </summary>
        private bool _isLoadingMore;
        /// <summary>
        /// Incremented by every first-page load. A load-more captures it and ignores its success
        /// result if the value has changed by then: with 2 captured and a refresh that raises it to
        /// 3, the late page is dropped.
        /// </summary>
        private int _pagingGeneration;
        #endregion

        #region Intializer
        public PaymentsSubViewModel(
            IFinanceService financeService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            this._financeService = financeService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override async Task Initialize()
        {
            await base.Initialize();
            _shouldInitialize = true;
        }
        #endregion

        #region Cache
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // _shouldInitialize is saved alongside the list. A restored instance that never
            // reached its first fetch still loads when the tab appears, while one that already
            // loaded shows the restored items without refetching.
            SaveStateToBundle(bundle, nameof(_shouldInitialize), _shouldInitialize);
            SaveStateToBundle(bundle, nameof(Items), Items);
            SaveStateToBundle(bundle, nameof(EnableLoadMore), EnableLoadMore);
            SaveStateToBundle(bundle, nameof(EmptyViewEnabled), EmptyViewEnabled);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _shouldInitialize = ReloadFromBundle(state, nameof(_shouldInitialize), _shouldInitialize);
            // Items has no setter, so the existing collection is passed in and the call's return
            // value is not used.
            ReloadFromBundle(state, nameof(Items), Items);
            EnableLoadMore = ReloadFromBundle(state, nameof(EnableLoadMore), EnableLoadMore);
            EmptyViewEnabled = ReloadFromBundle(state, nameof(EmptyViewEnabled), EmptyViewEnabled);
        }
        #endregion

        #region Lifecycle
        public override void TabAppeared()
        {
            base.TabAppeared();
            if (_shouldInitialize)
            {
                _shouldInitialize = false;
                // The fetch runs on a thread-pool task, so TabAppeared returns at once. The
                // service callbacks move their property updates back to the main thread.
                Task.Run(async () =>
                   {
                       await GetPayments();
                   });
            }
        }
        #endregion

        #region Commands Access

        private Task ExecuteExpansionChangedForItemCommandAsync(System.Tuple<bool, Payment> expandedValues)
        {
            // The pattern match skips a null payment. Item1 is the new expanded state: true sends
            // the view event and false the hide event, both tagged with the week number of
            // PayDate.
            if (expandedValues.Item2 is Payment payment)
            {
                var weekOfYear = payment.PayDate.GetWeekOfYear();
                var parameters = new System.Collections.Generic.Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_week_number, weekOfYear }
                };

                if (expandedValues.Item1)
                {
                    SendAnalytics(AnalyticsEvents.event_view_payment, parameters);
                }
                else
                {
                    SendAnalytics(AnalyticsEvents.event_hide_payment, parameters);
                }
            }
            return Task.CompletedTask;
        }

        private async Task ExecuteRefreshCommandAsync()
        {
            await GetPayments();
        }

        private async System.Threading.Tasks.Task GetPayments()
        {
            // Shows the refresh indicator and hides both load-more and the empty view until a
            // callback decides them again. The generation bump invalidates any load-more still in
            // flight.
            IsRefreshing = true;
            EnableLoadMore = false;
            EmptyViewEnabled = false;
            _pagingGeneration++;

            // Start position 0 asks for the first page; ExecuteLoadMoreAsync passes the current
            // item count instead.
            await _financeService.SearchPaymentsAsync(0, OnGetPaymentsSuccess, OnGetPaymentsFailure);
        }

        private async Task OnGetPaymentsSuccess(SearchPaymentsResult result)
        {
            await InvokeOnMainThreadAsync(() =>
            {
                IsRefreshing = false;
                Items.ReplaceWith(result?.Items);
                // This is a lifted nullable comparison, so a null result makes it false and
                // load-more stays off. For example, 20 items of a reported total of 45 turns
                // load-more on, while 45 of 45 turns it off.
                EnableLoadMore = result?.Items.Count < result?.Total && result?.Items.Count != null && result?.Total != null;
                // Read from the collection after the replacement, so a page with no items shows
                // the empty view.
                EmptyViewEnabled = Items.Count == 0;
            }, true);
        }

        private async Task OnGetPaymentsFailure(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                IsRefreshing = false;
                // A failed first page always ends with the empty view shown and no items. The
                // status then goes to the error handler, tagged with the service method name.
                EmptyViewEnabled = true;
                Items.Clear();

                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, $"{nameof(IFinanceService.SearchPaymentsAsync)}");
            }, true);
        }

        private async Task ExecuteLoadMoreAsync()
        {
            // Returns early when nothing is loaded yet, when a load-more is already running, or
            // when a first-page refresh is in progress.
            if (Items.Count == 0 || _isLoadingMore || IsRefreshing)
            {
                return;
            }

            _isLoadingMore = true;
            var generation = _pagingGeneration;
            try
            {
                // The current count is the start position: with 20 items shown, the next page
                // starts at 20. Only the success callback checks the captured generation.
                // ConfigureAwait(true) resumes on the captured context, where the finally clears
                // the in-flight flag.
                await _financeService.SearchPaymentsAsync(
                    Items.Count,
                    result => generation == _pagingGeneration ? OnLoadMoreSuccess(result) : Task.CompletedTask,
                    OnLoadMoreFailure).ConfigureAwait(true);
            }
            finally
            {
                _isLoadingMore = false;
            }
        }

        private Task OnLoadMoreSuccess(SearchPaymentsResult result)
        {
            InvokeOnMainThread(() =>
                    {
                        // A page with no items changes nothing and leaves EnableLoadMore as it
                        // was. Otherwise the count after appending decides: 40 held of a total of
                        // 45 keeps load-more on.
                        if (result.Items?.Count > 0)
                        {
                            Items.AddRange(result.Items);
                            EnableLoadMore = Items?.Count < result.Total && Items?.Count != null;
                        }
                    }, true);

            return Task.CompletedTask;
        }

        private async Task OnLoadMoreFailure(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                // The items already loaded stay in place; only the refresh flag is reset before
                // the error handler runs.
                IsRefreshing = false;
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, $"{nameof(IFinanceService.SearchPaymentsAsync)}");
            }, true);
        }
        #endregion
    }
}
