/*
 * Backs a paged list of payslips in a finance tab and lets the user open or share a payslip's
 * document. The first page is fetched on the first appearance of the tab and on refresh, load-more
 * asks for the page starting at the current item count, and a paging generation counter discards
 * load-more pages that return after a newer refresh. Opening a payslip fetches its base64 document
 * by DocumentId unless one is already stored on the payslip, stores it, then navigates to the
 * preview screen. Sharing always fetches the document, writes it to a cached PDF file and hands
 * that file to the platform share sheet. The fetch callbacks find their payslip through the
 * _payslipToDownload and _payslipToShare fields.
 */
using Microsoft.Maui.ApplicationModel.DataTransfer;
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
using MeltaVo.Core.Code.Finances.FinanancesPreview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using System.Threading.Tasks;
using IFinanceService = MeltaVo.Core.Code.Finances.Common.FinanceService.IFinanceService;

namespace MeltaVo.Core.Code.Finances.FinancesTabs
{
    public class PayslipsSubViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Empty-state text built from the payslips empty-view message and formatted as body text.
        /// </summary>
        public string EmptyViewDescriptionText =>
            this.TextService.Format(
                MeltaVo.Core.Messages.Messages.payslips_emptyview_title,
                TextType.Body);

        public string ImageResourceEmptyView =>
            (string)new OpcoOverrideString(
                "payslips_empty",
                string.Empty,
                "payslips_empty");

        #region Properties

        /// <summary>
        /// A first-page load replaces the whole list, load-more appends to it, and a first-page
        /// failure clears it. The property has no setter, so the view stays bound to one collection
        /// instance.
        /// </summary>
        public MvxObservableCollection<Payslip> Items { get; } = new MvxObservableCollection<Payslip>();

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
            get => this._emptyViewEnabled;
            set
            {
                this._emptyViewEnabled = value;
                this.RaisePropertyChanged(() => EmptyViewEnabled);
            }
        }

        /// <summary>
        /// Recomputed after the first page and after each load-more page that has items. A refresh
        /// leaves it unchanged until the refresh's result arrives.
        /// </summary>
        private bool _enableLoadMore = false;
        public bool EnableLoadMore
        {
            get => this._enableLoadMore;
            set
            {
                this._enableLoadMore = value;
                this.RaisePropertyChanged(() => EnableLoadMore);
            }
        }

        private MvxNotifyTask _loadingMoreTask;
        public MvxNotifyTask LoadingMoreTask
        {
            get => _loadingMoreTask;
            private set => this.SetProperty(ref _loadingMoreTask, value);
        }

        /// <summary>
        /// Holds the document fetch started by the download command so the view can bind to its
        /// progress. It is not set when the payslip already carries its document.
        /// </summary>
        private MvxNotifyTask _downloadTask;
        public MvxNotifyTask DownloadTask
        {
            get => _downloadTask;
            private set => this.SetProperty(ref _downloadTask, value);
        }

        /// <summary>
        /// True from the start of a share request until its fetch fails, returns empty, or the
        /// cache-file step ends. It is also reset whenever the view disappears.
        /// </summary>
        private bool _isShareLoading = false;
        public bool IsShareLoading
        {
            get => this._isShareLoading;
            private set => this.SetProperty(ref _isShareLoading, value);
        }

        #endregion

        #region Commands
        /// <summary>
        /// Each run wraps ExecuteLoadMoreAsync in a new notify task published through
        /// LoadingMoreTask. Overlapping runs are filtered inside that method.
        /// </summary>
        public IMvxAsyncCommand LoadMoreCommand => MvxUtils.CreateAsyncCommand(() => LoadingMoreTask = MvxNotifyTask.Create(this.ExecuteLoadMoreAsync));
        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(this.ExecuteRefreshCommandAsync);

        public IMvxAsyncCommand<Payslip> DownloadPayslipAsyncCommand => new MvxAsyncCommand<Payslip>(this.ExecuteDownloadPayslipAsyncCommandAsync);

        public IMvxAsyncCommand<Payslip> SharePayslipAsyncCommand => new MvxAsyncCommand<Payslip>(this.ExecuteSharePayslipAsyncCommandAsync);

        #endregion

        #region Member Attributes
        private readonly IFinanceService _financeService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Set by Initialize and consumed by the first TabAppeared, so the first fetch happens once
        /// and only after the tab is shown.
        /// </summary>
        private bool _shouldInitialize;
        /// <summary>
        /// Blocks a second load-more while one is awaiting the service; it is cleared in a finally
        /// block.
        /// </summary>
        private bool _isLoadingMore;
        /// <summary>
        /// Incremented by every first-page load. A load-more that captured 2 ignores its success
        /// result once a refresh has raised the value to 3.
        /// </summary>
        private int _pagingGeneration;
        #endregion

        #region Intializer

        public static string AnalyticsComponentName = ScreenAnalytics.FinancesPayslip;

        public PayslipsSubViewModel(IFinanceService financeService, IServiceErrorHandlingService serviceErrorHandlingService)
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

        /// <summary>
        /// The payslip that the pending document request belongs to; each request's success callback
        /// sets it to its own payslip before reading it.
        /// </summary>
        private Payslip _payslipToDownload;
        /// <summary>
        /// The share success callback reads this field to name the PDF after the payslip's
        /// PeriodvalueLabel. Each share command overwrites it.
        /// </summary>
        private Payslip _payslipToShare;
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Only the list state is saved; the download and share fields and IsShareLoading are
            // not kept.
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

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // Clears the share spinner whenever the view disappears, even if a document fetch for
            // sharing is still pending.
            IsShareLoading = false;
        }

        public override void TabAppeared()
        {
            base.TabAppeared();
            if (_shouldInitialize)
            {
                _shouldInitialize = false;
                // The fetch runs on a thread-pool task so TabAppeared returns at once. The
                // callbacks move their property updates to the main thread.
                Task.Run(async () =>
                {
                    await GetPayslips();
                });
            }
        }
        #endregion

        #region Commands Access
        private async Task ExecuteRefreshCommandAsync()
        {
            await GetPayslips();
        }

        private async System.Threading.Tasks.Task GetPayslips()
        {
            // EnableLoadMore is not reset here, so the previous list's load-more state stays until
            // the first page returns. The generation bump invalidates any load-more in flight.
            IsRefreshing = true;
            EmptyViewEnabled = false;
            _pagingGeneration++;

            // Start position 0 asks for the first page; ExecuteLoadMoreAsync passes the current
            // item count instead.
            await _financeService.SearchPayslipsAsync(0, GetPayslipsSuccess, GetPayslipsFailure);
        }

        private async Task GetPayslipsSuccess(SearchPayslipsResult result)
        {
            await InvokeOnMainThreadAsync(() =>
            {
                IsRefreshing = false;
                Items.ReplaceWith(result?.Items);
                // This is a lifted nullable comparison, so a null result makes it false. For
                // example, 10 payslips of a reported total of 30 turns load-more on, while 30 of
                // 30 turns it off.
                EnableLoadMore = result?.Items.Count < result?.Total && result?.Items.Count != null && result?.Total != null;
                EmptyViewEnabled = Items.Count == 0;
            }, true);
        }

        private async Task GetPayslipsFailure(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                IsRefreshing = false;
                // A failed first page always ends with the empty view shown and no items before
                // the error handler receives the status.
                EmptyViewEnabled = true;
                Items.Clear();

                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, $"{nameof(IFinanceService.SearchPayslipsAsync)}");
            }, true);
        }

        private async Task ExecuteLoadMoreAsync()
        {
            // Returns early when no items are loaded, when a load-more is already running, or when
            // a first-page refresh is in progress.
            if (Items.Count == 0 || _isLoadingMore || IsRefreshing)
            {
                return;
            }

            _isLoadingMore = true;
            var generation = _pagingGeneration;
            try
            {
                // With 10 payslips shown, the next page starts at 10. Only the success callback
                // compares the captured generation. ConfigureAwait(true) resumes on the captured
                // context, where the finally clears the in-flight flag.
                await _financeService.SearchPayslipsAsync(
                    Items.Count,
                    result => generation == _pagingGeneration ? OnLoadMoreSuccess(result) : Task.CompletedTask,
                    OnLoadMoreFailure).ConfigureAwait(true);
            }
            finally
            {
                _isLoadingMore = false;
            }
        }

        private Task OnLoadMoreSuccess(SearchPayslipsResult result)
        {
            InvokeOnMainThread(() =>
                    {
                        // A page with no items changes nothing and leaves EnableLoadMore as it
                        // was. Otherwise the count after appending is compared with the new total.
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
                // The loaded payslips stay in place; only the refresh flag is reset before the
                // error handler runs.
                IsRefreshing = false;
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, $"{nameof(IFinanceService.SearchPayslipsAsync)}");
            }, true);
        }

        private async Task ExecuteDownloadPayslipAsyncCommandAsync(Payslip payslip)
        {
            // A document already stored on the payslip by an earlier download skips the network
            // call and opens the preview directly.
            if (string.IsNullOrEmpty(payslip.DocumentAsBase64String))
            {
                _payslipToDownload = payslip;
                // The request is wrapped in the notify task exposed as DownloadTask and is not
                // awaited, so the command completes before the document arrives.
                DownloadTask = MvxNotifyTask.Create(_financeService.GetPayslipAsync(_payslipToDownload.DocumentId, base64string =>
                {
                    _payslipToDownload = payslip;
                    return OnGetPayslipSuccessForDownload(base64string);
                }, OnGetPayslipFailureForDownload));
            }
            else
            {
                await OpenFinancesPreviewPage(payslip);
            }
        }

        private async Task OnGetPayslipSuccessForDownload(string base64string)
        {
            // An empty string counts as a failed fetch and shows a general error toast instead of
            // opening an empty preview.
            if (string.IsNullOrEmpty(base64string))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetPayslipSuccessForDownload));
            }
            else
            {
                // Storing the document on the payslip object lets the next download of that same
                // object skip the fetch and open the preview directly.
                _payslipToDownload.DocumentAsBase64String = base64string;
                await OpenFinancesPreviewPage(_payslipToDownload);
            }
        }

        private async Task OnGetPayslipFailureForDownload(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                // A failed document fetch changes no local state; only the error handler reacts,
                // tagged with the payslip fetch method name.
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, $"{nameof(IFinanceService.GetPayslipAsync)}");
            }, true);
        }

        private async Task OpenFinancesPreviewPage(Payslip payslip)
        {
            // Both this event and the preview's AnalyticsParameterValue use the week number
            // computed from CreationDate.
            SendAnalytics(AnalyticsEvents.event_view_payslip, new System.Collections.Generic.Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_week_number, payslip.CreationDate.GetWeekOfYear() }
            });
            // Passes the document itself rather than its id, so the preview gets the content with
            // no further fetch. ParentViewModelType carries this view model's runtime type.
            await NavigationService.Navigate<FinancesPreviewViewModel, FinancesPreviewNavigationParameter>(
                new FinancesPreviewNavigationParameter
                {
                    ScreenTitle = payslip.PeriodvalueLabel,
                    DocumentAsBase64String = payslip.DocumentAsBase64String,
                    ParentViewModelType = GetType(),
                    AnalyticsParameterValue = payslip.CreationDate.GetWeekOfYear()
                });
        }

        /// <summary>
        /// Sharing never reuses a stored DocumentAsBase64String and never stores what it fetches.
        /// The fetch's notify task is not kept, so the command returns at once and IsShareLoading
        /// is the only visible progress.
        /// </summary>
        private Task ExecuteSharePayslipAsyncCommandAsync(Payslip payslip)
        {
            SendAnalytics(AnalyticsEvents.event_share_payslip, new System.Collections.Generic.Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_week_number, payslip.CreationDate.GetWeekOfYear() }
            });
            _payslipToShare = payslip;
            IsShareLoading = true;
            MvxNotifyTask.Create(_financeService.GetPayslipAsync(payslip.DocumentId, OnGetPayslipSuccessForShare, OnGetPayslipFailureForShare));
            return Task.CompletedTask;
        }

        private async Task OnGetPayslipSuccessForShare(string base64string)
        {
            // An empty document clears the spinner and shows a general error toast, and no file is
            // written.
            if (string.IsNullOrEmpty(base64string))
            {
                IsShareLoading = false;
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetPayslipSuccessForShare));
            }
            else
            {
                // Turns the base64 document into a cached file named from PeriodvalueLabel plus
                // ".pdf", so a label "X" gives "X.pdf".
                string attachmentFilePath = await FinancesAttachmentCacheUtils.GetFilePathForBase64String(base64string, _payslipToShare.PeriodvalueLabel + ".pdf");

                IsShareLoading = false;
                // An empty path is treated as a failed file step and shows the general error toast
                // instead of opening the share sheet.
                if (string.IsNullOrEmpty(attachmentFilePath))
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetPayslipSuccessForShare));
                    return;
                }

                // The platform share sheet is requested from the main thread through ThreadHelper,
                // with the cached file as its only attachment.
                await ThreadHelper.InvokeOnMainThreadAsync(async () =>
                {
                    await Share.RequestAsync(new ShareFileRequest
                    {
                        File = new ShareFile(attachmentFilePath)
                    });
                });
            }
        }

        private async Task OnGetPayslipFailureForShare(ServiceStatus serviceStatus)
        {
            // The spinner is cleared before switching to the main thread to hand the status to the
            // error handler.
            IsShareLoading = false;
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, $"{nameof(IFinanceService.GetPayslipAsync)}");
            }, true);
        }
        #endregion
    }
}
