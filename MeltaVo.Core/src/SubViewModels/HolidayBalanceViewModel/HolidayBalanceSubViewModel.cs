/*
 * Loads the employee's holiday balances through the finance service and exposes them for binding,
 * together with loading state, feedback text and the last service status. ReloadDataAsync chooses
 * which loading indicator to show, sets the loading message and hands SetHolidayBalances and
 * HandleLoadingError to the service as callbacks. Both callbacks go through FinishedLoading, which
 * records the status, clears both refresh flags and decides whether the inline status area stays
 * visible. On a failure, balances that are already loaded are kept and the error goes to the base
 * error handling; with nothing loaded, the translated error replaces the feedback text. The
 * collapsible command only sends an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.SubViewModels.HolidayBalanceViewModel
{
    [AllowedUserRole(UserRole.Employee)]
    public class HolidayBalanceSubViewModel : BaseSubViewModel
    {
        public const string AnalyticsComponentName = "holidaybalance";
        
        private const string AnalyticsControlTypeCollapsible = "collapsible";
        private const string AnalyticsActionTypeExpand = "expand";
        private const string AnalyticsActionTypeCollapse = "collapse";
        private const string AnalyticsFunctionalityNameMoreInfo = "moreinfo";
        
        private IMvxCommand mCollapsibleCommand;

        private const string TxtKeyLoading = "holidaybalance.loadingdata.message";
        private const string TxtKeyNoHolidayBalances = "holidaybalance.noholidaybalances.message";

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        #region Properties
        [MvxInject]
        public IFinanceService FinanceService { get; set; }

        public List<HolidayBalance> HolidayBalances
        {
            get { return _holidayBalances; }
            set
            {
                _holidayBalances = value;
                RaisePropertyChanged(() => HolidayBalances);
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return mRefreshing;
            }

            set
            {
                mRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public bool IsRefreshingInline
        {
            get
            {
                return mRefreshingInline;
            }

            set
            {
                mRefreshingInline = value;
                RaisePropertyChanged(() => IsRefreshingInline);
            }
        }

        public bool HasItemsToShow
        {
            get
            {
                return mHasItemsToShow;
            }

            private set
            {
                mHasItemsToShow = value;
                RaisePropertyChanged(() => HasItemsToShow);
            }
        }

        public string FeedBackText
        {
            get
            {
                return mFeedBackText;
            }

            private set
            {
                mFeedBackText = value;
                RaisePropertyChanged(() => FeedBackText);
            }
        }

        public ServiceStatus LastServiceStatus
        {
            get
            {
                return lastServiceStatus;
            }

            private set
            {
                lastServiceStatus = value;
                RaisePropertyChanged(() => LastServiceStatus);
            }
        }

        public bool ShowInlineLoadingStatus
        {
            get
            {
                return showInlineLoadingStatus;
            }

            private set
            {
                showInlineLoadingStatus = value;
                RaisePropertyChanged(() => ShowInlineLoadingStatus);
            }
        }

        public bool HasLoadedOnce
        {
            get
            {
                return mHasLoadedOnce;
            }

            private set
            {
                mHasLoadedOnce = value;
                RaisePropertyChanged(() => HasLoadedOnce);
            }
        }

        public IMvxCommand CollapsibleCommand
        {
            get
            {
                // Created on first access and then reused. The bool parameter is whether the
                // section is now collapsed.
                return mCollapsibleCommand ?? (mCollapsibleCommand = new MvxCommand<bool>(ExecuteCollapsibleCommand));
            }
        }

        private void ExecuteCollapsibleCommand(bool collapsed)
        {
            // Example: collapsed = true gives "holidaybalance.collapsible.moreinfo.collapse", and
            // false gives "holidaybalance.collapsible.moreinfo.expand".
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeCollapsible, 
                AnalyticsFunctionalityNameMoreInfo, collapsed ? AnalyticsActionTypeCollapse : AnalyticsActionTypeExpand);
            AnalyticsService.Send(analyticsKey);
        }
        #endregion

        #region Data loading

        protected override async Task ReloadDataAsync()
        {
            // The inline indicator is used only for a first load that has no balances yet. In the
            // initial state (HasLoadedOnce false, empty list) inline is true and IsRefreshing
            // false. On every later reload HasLoadedOnce is true, so inline is false and
            // IsRefreshing is true. Exactly one of the two refresh flags ends up set.
            ShowInlineLoadingStatus = !HasLoadedOnce &&
                                   (HolidayBalances == null || HolidayBalances.Count == 0);
            IsRefreshingInline = ShowInlineLoadingStatus;
            IsRefreshing = !IsRefreshingInline;

            FeedBackText = Text.Get(TxtKeyLoading);

            await FinanceService.GetHolidayBalanceAsync(SetHolidayBalances, HandleLoadingError);
        }

        private Task SetHolidayBalances(List<HolidayBalance> holidayBalances)
        {
            // Must be set before FinishedLoading, which reads HasItemsToShow to decide whether the
            // inline status can be hidden.
            HasItemsToShow = holidayBalances.Count > 0;
            FinishedLoading(ServiceStatus.Success);
            HolidayBalances = holidayBalances;

            // An empty result shows the "no holiday balances" message. Any result with items
            // clears the loading message.
            FeedBackText = (HolidayBalances == null || HolidayBalances.Count == 0) ? Text.Get(TxtKeyNoHolidayBalances) : string.Empty;
            return Task.CompletedTask;
        }

        private async Task HandleLoadingError(ServiceStatus status)
        {
            SendAnalyticsForReloadError(status);

            FinishedLoading(status);

            // Recomputed from the list kept from an earlier success, because a failed reload does
            // not replace it.
            HasItemsToShow = !(HolidayBalances?.IsNullOrEmpty() ?? true);


            if (HasItemsToShow)
            {
                // Balances are still on screen, so the list is left as is and only the base error
                // response runs.
                await HandleErrorServiceResponse(status);
            }
            else
            {
                // With nothing to show, an invalid token also opens the token-expired view before
                // the error text is set.
                if (status == ServiceStatus.InvalidToken)
                {
                    await NavigateToTokenExpiredView();
                }

                FeedBackText = GetTranslatedErrorMessage(status);
            }
        }

        /// <summary>
        /// The inline status is hidden only on Success with items. Any error, or a success with an
        /// empty list, leaves ShowInlineLoadingStatus true.
        /// </summary>
        private void FinishedLoading(ServiceStatus status)
        {
            HasLoadedOnce = true;
            LastServiceStatus = status;

            IsRefreshing = false;
            IsRefreshingInline = false;

            if (status == ServiceStatus.Success)
            {
                if (HasItemsToShow)
                {
                    ShowInlineLoadingStatus = false;

                    return;
                }
            }

            ShowInlineLoadingStatus = true;
        }

        /// <summary>
        /// Initial state before any load: status Success, inline status shown, nothing loaded, and
        /// a non-null empty list, so the first reload takes the inline path.
        /// </summary>
        private ServiceStatus lastServiceStatus = ServiceStatus.Success;
        private bool showInlineLoadingStatus = true;
        private bool mHasItemsToShow = false;

        private bool mRefreshing = false;

        private bool mRefreshingInline = false;

        private bool mHasLoadedOnce = false;

        private string mFeedBackText = string.Empty;

        private List<HolidayBalance> _holidayBalances = new List<HolidayBalance>();

        #endregion
    }
}
