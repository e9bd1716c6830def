/*
 * Loads the user's annual statements into a bindable list, and lets each statement be opened in a
 * preview page or shared as a PDF file. Initialize only sets a flag, and the first TabAppeared
 * after it starts the load in the background. The finance service reports back through success and
 * failure callbacks, which update IsRefreshing, Items and EmptyViewEnabled on the main thread.
 * Download and share each fetch the document as a base64 string through a callback. Download then
 * stores it on the statement and navigates to the preview, while share writes it to a cached file
 * and opens the system share sheet. Items, the load flag and the empty-view state survive through
 * the state bundle.
 */
using Microsoft.Maui.ApplicationModel.DataTransfer;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Finances.Common;
using MeltaVo.Core.Code.Finances.Common.FinanceService;
using MeltaVo.Core.Code.Finances.FinanancesPreview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using IFinanceService = MeltaVo.Core.Code.Finances.Common.FinanceService.IFinanceService;

namespace MeltaVo.Core.Code.Finances.FinancesTabs
{
    public class AnnualStatementsSubViewModel : BaseTabViewModel
    {
        private readonly IFinanceService _financeService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Set by Initialize and cleared by the first TabAppeared, so one initialization loads once
        /// no matter how often the tab appears. It is saved in the bundle, so a restored instance
        /// that never loaded still loads on its next appearance.
        /// </summary>
        private bool _shouldInitialize;

        /// <summary>
        /// These fields hold the statement across the callback of the asynchronous document
        /// request. A second tap before the callback runs replaces it; the download callback
        /// sets its own statement back before reading it.
        /// </summary>
        private AnnualStatement? _annualStatementToDownload;
        private AnnualStatement? _annualStatementToShare;

        private bool _isRefreshing;
        private bool _emptyViewEnabled;
        private MvxNotifyTask? _downloadTask;
        private bool _shareIsLoading;

        public string EmptyViewDescriptionText => TextService.Format(Messages.Messages.annualstatements_emptyview_title, TextType.Body);

        public MvxObservableCollection<AnnualStatement> Items { get; } = new MvxObservableCollection<AnnualStatement>();

        public static string AnalyticsComponentName => Code.Common.ScreenAnalytics.FinancesAnnualstatement;

        public string ImageResourceEmptyView => (string)new OpcoOverrideString("annual_statements_empty", string.Empty, "annual_statements_empty");

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public bool EmptyViewEnabled
        {
            get => _emptyViewEnabled;
            set
            {
                _emptyViewEnabled = value;
                RaisePropertyChanged(() => EmptyViewEnabled);
            }
        }

        public MvxNotifyTask? DownloadTask
        {
            get => _downloadTask;
            private set => SetProperty(ref _downloadTask, value);
        }

        public bool ShareIsLoading
        {
            get => _shareIsLoading;
            set => SetProperty(ref _shareIsLoading, value);
        }

        /// <summary>
        /// Each read of these properties builds a new command object around the same handler.
        /// </summary>
        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(ExecuteRefreshCommandAsync);

        public IMvxAsyncCommand<AnnualStatement?> DownloadAnnualStatementAsyncCommand => new MvxAsyncCommand<AnnualStatement?>(ExecuteDownloadAnnualStatementAsyncCommandAsync);

        public IMvxAsyncCommand<AnnualStatement?> ShareAnnualStatementAsyncCommand => new MvxAsyncCommand<AnnualStatement?>(ExecuteShareAnnualStatementAsyncCommandAsync);

        public AnnualStatementsSubViewModel(IFinanceService financeService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _financeService = financeService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Loading is deferred to TabAppeared; this only arms the flag.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            _shouldInitialize = true;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // Persisting the list with the flag lets a restored screen show the earlier statements
            // without fetching again when the flag is already false.
            SaveStateToBundle(bundle, nameof(Items), Items);
            SaveStateToBundle(bundle, nameof(_shouldInitialize), _shouldInitialize);
            SaveStateToBundle(bundle, nameof(EmptyViewEnabled), EmptyViewEnabled);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            ReloadFromBundle(state, nameof(Items), Items);
            _shouldInitialize = ReloadFromBundle(state, nameof(_shouldInitialize), _shouldInitialize);
            EmptyViewEnabled = ReloadFromBundle(state, nameof(EmptyViewEnabled), EmptyViewEnabled);
        }

        public override void TabAppeared()
        {
            base.TabAppeared();

            // The flag is cleared before the load starts, so a second appearance while the request
            // is running does not start another one.
            if (_shouldInitialize)
            {
                _shouldInitialize = false;

                // Fire-and-forget: TabAppeared returns at once, and the result arrives later
                // through the success or failure callback.
                _ = Task.Run(async () =>
                {
                    await GetAnnualStatements();
                });
            }
        }

        private async Task GetAnnualStatements()
        {
            // Both callbacks reset IsRefreshing and set EmptyViewEnabled again, so these two
            // values hold only while the request is running.
            IsRefreshing = true;
            EmptyViewEnabled = false;

            await _financeService.GetAnnualStatementsAsync(GetAnnualStatementsSuccess, GetAnnualStatementsFailure);
        }

        /// <summary>
        /// Runs on the main thread because Items and the bound flags drive the UI. For example, an
        /// empty list leaves Count at 0, which turns the empty view on.
        /// </summary>
        private async Task GetAnnualStatementsSuccess(List<AnnualStatement> annualStatements)
        {
            await InvokeOnMainThreadAsync(() =>
            {
                IsRefreshing = false;

                Items.ReplaceWith(annualStatements);
                EmptyViewEnabled = Items.Count == 0;
            }, true);
        }

        /// <summary>
        /// On failure the old list is dropped and the empty view is shown before the status goes to
        /// the error handler, with the service method name as context.
        /// </summary>
        private async Task GetAnnualStatementsFailure(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                IsRefreshing = false;
                EmptyViewEnabled = true;

                Items.Clear();
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_financeService.GetAnnualStatementsAsync));
            }, true);
        }

        /// <summary>
        /// Unlike TabAppeared, refresh ignores _shouldInitialize and always reloads.
        /// </summary>
        private async Task ExecuteRefreshCommandAsync()
        {
            await GetAnnualStatements();
        }

        /// <summary>
        /// A statement that already carries its document opens directly, with no request. Otherwise
        /// the request is wrapped in an MvxNotifyTask exposed as DownloadTask so the view can bind
        /// to its state, and the command returns a completed task without waiting for it.
        /// </summary>
        private Task ExecuteDownloadAnnualStatementAsyncCommandAsync(AnnualStatement? annualStatement)
        {
            if (!string.IsNullOrEmpty(annualStatement?.DocumentAsBase64String))
            {
                return OpenFinancesPreviewPage(annualStatement);
            }

            _annualStatementToDownload = annualStatement;
            DownloadTask = MvxNotifyTask.Create(_financeService.GetAnnualStatementDocumentAsync(_annualStatementToDownload.DocumentId,
                base64string =>
                {
                    _annualStatementToDownload = annualStatement;
                    return OnGetAnnualStatementSuccessForDownload(base64string);
                },
                OnGetAnnualStatementFailureForDownload));

            return Task.CompletedTask;
        }

        /// <summary>
        /// An empty document shows a general error toast and leaves the statement unchanged.
        /// Otherwise the base64 string is stored on the statement object itself, so the next tap on
        /// it takes the direct path in the download command.
        /// </summary>
        private async Task OnGetAnnualStatementSuccessForDownload(string? base64string)
        {
            if (string.IsNullOrEmpty(base64string))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetAnnualStatementSuccessForDownload));
                return;
            }

            _annualStatementToDownload.DocumentAsBase64String = base64string;

            await OpenFinancesPreviewPage(_annualStatementToDownload);
        }

        private async Task OnGetAnnualStatementFailureForDownload(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_financeService.GetAnnualStatementDocumentAsync));
            }, true);
        }

        /// <summary>
        /// Sends the view event with the fiscal year, then passes the title, document and this view
        /// model's type to the preview page; the navigation result is discarded.
        /// </summary>
        private async Task OpenFinancesPreviewPage(AnnualStatement? annualStatement)
        {
            SendAnalytics(AnalyticsEvents.event_view_annual_statement,
               new Dictionary<string, object>
               { [AnalyticsEvents.parameter_year] = annualStatement!.FiscalYear });

            _ = await NavigationService!.Navigate<FinancesPreviewViewModel, FinancesPreviewNavigationParameter>(new FinancesPreviewNavigationParameter
            {
                ScreenTitle = annualStatement!.HeaderText,
                DocumentAsBase64String = annualStatement.DocumentAsBase64String,
                ParentViewModelType = GetType(),
                AnalyticsParameterValue = annualStatement.FiscalYear
            });
        }

        /// <summary>
        /// Unlike download, share never reuses a stored document and always requests it. It returns
        /// the service task, so the command stays busy until a callback has run, and ShareIsLoading
        /// stays true until one of the callbacks clears it.
        /// </summary>
        private Task ExecuteShareAnnualStatementAsyncCommandAsync(AnnualStatement annualStatement)
        {
            SendAnalytics(AnalyticsEvents.event_share_annual_statement,
                new Dictionary<string, object>
                { [AnalyticsEvents.parameter_year] = annualStatement.FiscalYear });

            _annualStatementToShare = annualStatement;
            ShareIsLoading = true;

            return _financeService.GetAnnualStatementDocumentAsync(annualStatement.DocumentId,
                OnGetAnnualStatementSuccessForShare,
                OnGetAnnualStatementFailureForShare);
        }

        /// <summary>
        /// The loading state is cleared first, so it also ends on the early returns below.
        /// </summary>
        private async Task OnGetAnnualStatementSuccessForShare(string? base64string)
        {
            ShareIsLoading = false;

            if (string.IsNullOrEmpty(base64string))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetAnnualStatementSuccessForShare));
                return;
            }

            // The file name comes from the header text plus ".pdf", so a header "Statement" yields
            // "Statement.pdf". An empty path from the cache helper counts as a failure.
            string? attachmentFilePath = await FinancesAttachmentCacheUtils.GetFilePathForBase64String(base64string, _annualStatementToShare.HeaderText + ".pdf");

            if (string.IsNullOrEmpty(attachmentFilePath))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetAnnualStatementSuccessForShare));
                return;
            }

            // The share sheet is UI, so it is requested on the main thread.
            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                await Share.RequestAsync(new ShareFileRequest
                {
                    File = new ShareFile(attachmentFilePath)
                });
            });
        }

        /// <summary>
        /// Clears the loading state before handing the status to the shared error handler.
        /// </summary>
        private async Task OnGetAnnualStatementFailureForShare(ServiceStatus serviceStatus)
        {
            ShareIsLoading = false;

            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_financeService.GetAnnualStatementDocumentAsync));
            }, true);
        }
    }
}
