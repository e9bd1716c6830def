/*
 * An employee-only payment list built on the finance base class. LoadFinanceData sets up the
 * loading state and calls FinanceService.GetPaymentsAsync with SetPaymentWeeks as the success
 * callback and HandlePaymentError as the error callback. Each callback finishes the cycle by
 * setting the message, status and item availability and by clearing IsRefreshing and IsLoading.
 * The two commands only send analytics events, whose action names are the constants below joined
 * with dots.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels
{
    [AllowedUserRole(UserRole.Employee)]
    public class PaymentOverviewSubViewModel : FinanceInformationPresentingSubViewModel<PaymentWeek>
    {
        #region private members

        /// <summary>
        /// This value is returned by GetAnalyticsComponentName and is also the first segment of
        /// every analytics action built in this class.
        /// </summary>
        public const string AnalyticsComponentName = "payment";

        private const string AnalyticsControlTypeDisclosure = "disclosure";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionality = "viewpayslip";

        private bool _initiallyLoaded = false;
        private const string NoResultMessage = "payments.no.results.text";
        private const string NoConnectionMessage = "finance.connection.warning";
        private const string ErrorMessage = "payments.unknown.error";
        private const string RetrievingMessage = "payments.retreiving.text";

        private IMvxCommand mExecuteShowPayslipCommand;
        private IMvxCommand mExecuteShowPaymentDetailsCommand;

        #endregion

        #region overrides

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        protected override string RetreivingDataText => Text.Get(RetrievingMessage);

        /// <summary>
        /// The status is reset to Success and the message to the retrieving text before the call.
        /// Because &amp;&amp; binds tighter than ||, IsRefreshing is true when a load has completed
        /// before or when items exist. A first open with an empty list therefore gets false and
        /// shows a plain loading state.
        /// </summary>
        protected override async Task LoadFinanceData(bool showInlineLoadingMessage)
        {
            FeedbackMessage = Text.Get(RetrievingMessage);
            ShowMessage = showInlineLoadingMessage;
            LastServiceStatus = ServiceStatus.Success;
            IsRefreshing = LoadedDataOnce || FinanceItems != null && FinanceItems.Count > 0;
            IsLoading = true;

            await FinanceService.GetPaymentsAsync(5, SetPaymentWeeks, HandlePaymentError);
        }

        /// <summary>
        /// An InvalidToken status first awaits navigation to the token-expired view and then still
        /// updates the state below. Existing items are never cleared on error. With an empty list
        /// the translated error is shown inline; otherwise the inline message is hidden and the
        /// status goes to HandleErrorServiceResponse.
        /// </summary>
        private async Task HandlePaymentError(ServiceStatus status)
        {
            // An analytics event is sent for every error status, including InvalidToken.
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
        /// Assumes a non-null list. The no-result text is always set as the message but is made
        /// visible only when weeks is empty. HasItemsToShow and ShowMessage raise their events
        /// before FinanceItems is replaced.
        /// </summary>
        private Task SetPaymentWeeks(List<PaymentWeek> weeks)
        {
            UpdateRefreshedTime();

            // InitiallyLoaded only ever moves from false to true and is not reset anywhere in this
            // class.
            if (!InitiallyLoaded)
            {
                InitiallyLoaded = true;
            }

            HasItemsToShow = weeks.Count > 0;
            FeedbackMessage = Text.Get(NoResultMessage);
            LastServiceStatus = ServiceStatus.Success;
            ShowMessage = weeks.Count < 1;
            FinanceItems = weeks;
            IsRefreshing = false;
            IsLoading = false;

            return Task.CompletedTask;
        }

        public bool InitiallyLoaded
        {
            get => _initiallyLoaded;
            private set
            {
                _initiallyLoaded = value;
                RaisePropertyChanged(() => InitiallyLoaded);
            }
        }

        /// <summary>
        /// The parameter is the week label. For any week the action is
        /// "payment.button.viewpayslip.click", with the week sent as the override label.
        /// </summary>
        public IMvxCommand ShowPayslipCommand => mExecuteShowPayslipCommand ?? (mExecuteShowPayslipCommand = new MvxCommand<string>(ExecuteShowPayslipCommand));
        /// <summary>
        /// Item1 is sent as the label. When Item2 is true the suffix is "collapse", otherwise
        /// "expand", giving for example "payment.disclosure.viewpayslip.click.expand".
        /// </summary>
        public IMvxCommand ShowPaymenDetailsCommand => mExecuteShowPaymentDetailsCommand ?? (mExecuteShowPaymentDetailsCommand = new MvxCommand<Tuple<string, bool>>(ExecuteShowPaymentDetailsCommand));

        private void ExecuteShowPayslipCommand(string correspondingWeek)
        {
            string analyticsAction = string.Join(".",
                                                new string[]
                                                {
                                                AnalyticsComponentName,
                                                AnalyticsControlTypeButton,
                                                AnalyticsFunctionality,
                                                AnalyticsActionType
                                                });
            AnalyticsService.Send(analyticsAction, new AnalyticsOverrideDictionary { { "override.label", correspondingWeek } });
        }

        private void ExecuteShowPaymentDetailsCommand(Tuple<string, bool> paymentInfo)
        {
            // A null tuple sends nothing.
            if (paymentInfo != null)
            {
                string eventType = paymentInfo.Item2 ? "collapse" : "expand";

                string analyticsAction = string.Join(".",
                                                    new string[]
                                                    {
                                                AnalyticsComponentName,
                                                AnalyticsControlTypeDisclosure,
                                                AnalyticsFunctionality,
                                                AnalyticsActionType,
                                                eventType
                                                    });

                AnalyticsService.Send(analyticsAction, new AnalyticsOverrideDictionary { { "override.label", paymentInfo?.Item1 } });
            }
        }

        public string LoadingText => Text.Get(RetrievingMessage);

        #endregion
    }
}
