/*
 * Lists the user's annual statements and downloads their documents for the shared open and share
 * commands of the base class. LoadFinanceData sets the loading flags and asks FinanceService for
 * the statements. SetAnnualStatements fills the list on success, and HandleLoadingError handles
 * failure: an inline message when the list is empty, otherwise an error response on top of the
 * kept items. DownloadDocument records analytics and the selected statement before fetching the
 * document by its id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels
{
    [AllowedUserRole(UserRole.Employee)]
    public class AnnualStatementsSubViewModel : DocumentDownloadingFinanceSubViewModel<AnnualStatement>
    {
        private const string GACategory = "AnnualStatement";
        /// <summary>
        /// Translation keys for the inline feedback texts of this tab.
        /// </summary>
        private const string TXTKEY_ERROR = "annuals.unknown.error";
        private const string TXTKEY_NOFOUND = "annuals.no.results.text";
        private const string TXTKEY_RETREIVING = "annuals.retreiving.text";
        private const string TXTKEY_PREPARING = "annuals.sharing.document";

        #region Properties
        /// <summary>
        /// Set each time a statement document is downloaded; this is a plain field, so changes
        /// raise no notification.
        /// </summary>
        public AnnualStatement SelectedAnnualStatement;
        #endregion

        #region Commands
        private IMvxCommand mExecuteShareAnnualStatementCommand;

        /// <summary>
        /// Exposed as IMvxCommand but built as MvxCommand&lt;string&gt;; its parameter is the title
        /// sent as the analytics label.
        /// </summary>
        public IMvxCommand ShareAnnualStatementCommand
        {
            get
            {
                return mExecuteShareAnnualStatementCommand ??
                       (mExecuteShareAnnualStatementCommand = new MvxCommand<string>(HandleShareAnnualStatementCommand));
            }
        }

        #endregion

        #region Texts
        protected override string RetreivingDataText => Text.Get(TXTKEY_RETREIVING);
        public override string DownloadingDocumentText => Text.Get("annuals.downloading.document");
        public override string OpenDocumentTitle => Text.Get("annuals.openfile.selection.title");
        public override string PreparingDocumentText => Text.Get(TXTKEY_PREPARING);
        #endregion
        #region Analytics
        public const string AnalyticsComponentName = "annualstatement";
        private const string AnalyticsControlType = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityDownload = "download";
        private const string AnalyticsFunctionalityShare = "share";
        #endregion

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, IsRefreshing is LoadedDataOnce || (items
        /// non-null and non-empty). A first load with null items therefore sets it to false.
        /// LastServiceStatus is reset to Success so an earlier error does not stay visible while
        /// loading.
        /// </summary>
        protected override async Task LoadFinanceData(bool showInlineLoadingMessage)
        {
            FeedbackMessage = Text.Get(TXTKEY_RETREIVING);
            ShowMessage = showInlineLoadingMessage;
            LastServiceStatus = ServiceStatus.Success;
            IsLoading = true;
            IsRefreshing = LoadedDataOnce || FinanceItems != null && FinanceItems.Count > 0;

            await FinanceService.GetAnnualStatementsAsync(SetAnnualStatements,
                HandleLoadingError);
        }

        /// <summary>
        /// The "no results" text is always stored, but ShowMessage makes it visible only for an
        /// empty list. For example, 0 statements give HasItemsToShow false and ShowMessage true,
        /// while 3 statements give true and false.
        /// </summary>
        private Task SetAnnualStatements(List<AnnualStatement> statements)
        {
            UpdateRefreshedTime();
            if (!InitiallyLoaded)
            {
                InitiallyLoaded = true;
            }

            HasItemsToShow = statements.Count > 0;
            FeedbackMessage = Text.Get(TXTKEY_NOFOUND);
            LastServiceStatus = ServiceStatus.Success;
            ShowMessage = statements.Count < 1;
            FinanceItems = statements;
            IsRefreshing = false;
            IsLoading = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// An invalid token first navigates to the token-expired view and then still records the
        /// message and status. With no items loaded, the error appears as an inline message. With
        /// items loaded, they stay on screen and HandleErrorServiceResponse reports the error
        /// instead.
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

            if (FinanceItems.Count < 1)
            {
                ShowMessage = true;
            }
            else
            {
                ShowMessage = false;
                await HandleErrorServiceResponse(status);
            }

            HasItemsToShow = !FinanceItems.IsNullOrEmpty();
            IsRefreshing = false;
            IsLoading = false;
        }

        /// <summary>
        /// False until the first successful load; this class never resets it.
        /// </summary>
        private bool _initiallyLoaded = false;

        public bool InitiallyLoaded
        {
            get
            {
                return _initiallyLoaded;
            }
            private set
            {
                _initiallyLoaded = value;
                RaisePropertyChanged(() => InitiallyLoaded);
            }
        }

        /// <summary>
        /// Sends "annualstatement.button.download.click" labelled with the statement's fiscal year.
        /// It records the item as selected, then fetches the document by DocumentId, passing the
        /// base class callbacks straight through.
        /// </summary>
        protected override async Task DownloadDocument(AnnualStatement item, System.Func<string, Task> onSuccess, System.Func<ServiceStatus, Task> onFailure)
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType,
                   AnalyticsFunctionalityDownload, AnalyticsActionType);

            AnalyticsService.Send(analyticsKey,
                new AnalyticsOverrideDictionary
                {
                    {"override.label", item.FiscalYear.ToString()}
                }
            );
            
            SelectedAnnualStatement = item;
            await FinanceService.GetAnnualStatementDocumentAsync(item.DocumentId, onSuccess, onFailure);
        }

        /// <summary>
        /// Only records analytics under "annualstatement.button.share.click", labelled with the
        /// given title.
        /// </summary>
        public void HandleShareAnnualStatementCommand(string title)
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType,
                    AnalyticsFunctionalityShare, AnalyticsActionType);

            AnalyticsService.Send(analyticsKey,
                new AnalyticsOverrideDictionary {
                    {"override.label", title}
                }
            );
        }
    }
}
