/*
 * Fetches holiday balances, payments, payslips and annual statements from the mobile API and turns
 * the JSON responses into app models handed to callbacks. Each public method posts to one resource
 * through the injected MobileApiService and checks the result status. On Success it builds the
 * models and awaits onSuccess; any other status goes to onFailure. The payments and payslips calls
 * share the AddPayments and AddPayslips helpers, which convert each JSON entry and attach it to
 * its week. The returned Task completes only after the chosen callback has finished, so an
 * exception thrown inside a callback surfaces through that Task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MileFen.Core.Extensions;
using MeltaVo.Core.Model;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests;
using MeltaVo.Core.Services.Rest.Responses;

namespace MeltaVo.Core.Services.Impl
{
    /// <summary>
    /// Maps finance endpoint responses into display models; callbacks are optional and a null
    /// callback simply skips that outcome.
    /// </summary>
    public class FinanceService : IFinanceService
    {
        /// <summary>
        /// Holiday balance and annual statements are posted without a body, while the document,
        /// payslips and payments calls send a request object.
        /// </summary>
        private const string HolidayBalanceResource = "finance/holiday/balance";
        private const string PaymentsResource = "finance/payments";
        private const string PayslipsResource = "finance/payslips";
        private const string PayslipDocumentResource = "finance/payslipDocument";
        private const string AnnualStatementsResource = "finance/annualStatements";
        private const string AnnualStatementDocumentResource = "finance/annualStatementDocument";

        /// <summary>
        /// Compared with Equals, so the match is case-sensitive and any other value, including
        /// null, becomes PayslipStatus.Update.
        /// </summary>
        private const string PayslipStatusNew = "NEW";

        /// <summary>
        /// Period type codes from the payslip JSON, mapped to PeriodType in AddPayslips. A string
        /// switch compares case-sensitively, so a lowercase code matches none of them.
        /// </summary>
        private const string PeriodTypeMonth = "M";
        private const string PeriodTypePeriod = "P";
        private const string PeriodTypeWeek = "W";

        /// <summary>
        /// Filled by MvvmCross property injection after construction. Every method dereferences it,
        /// so an instance that was never injected throws on its first call.
        /// </summary>
        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        /// <summary>
        /// Implemented explicitly, so it can be called only through an IFinanceService reference,
        /// not on a variable typed as FinanceService.
        /// </summary>
        async Task IFinanceService.GetHolidayBalanceAsync(Func<List<HolidayBalance>, Task> onSuccess,
            Func<ServiceStatus, Task> onFailure)
        {
            var result =
                await MobileApiService.ExecutePostAsync<HolidayBalanceResponse>(HolidayBalanceResource);

            // Only Success reaches onSuccess; every other status, including InvalidToken, goes to
            // onFailure.
            if (result.Status == ServiceStatus.Success)
            {
                // When onSuccess is null the response data is never mapped, so a malformed success
                // response goes unnoticed.
                if (onSuccess != null)
                {
                    var balances = new List<HolidayBalance>();
                    // Null data or a null balance list still reports success, with an empty list.
                    if (result.Data != null && result.Data.balances != null)
                    {
                        foreach (var item in result.Data.balances)
                        {
                            var balance = new HolidayBalance();
                            balance.HolidayHours = item.holidayHours;
                            balance.HolidayAmount = item.holidayAmount;
                            balance.HourTariff = item.hourTariff;
                            balance.NamePaymentAdministration = item.namePaymentAdministration;
                            // Each balance field is copied one to one; only the reference date
                            // needs conversion.
                            balance.Key = item.key;
                            // A missing reference date falls back to the current local time rather
                            // than failing the conversion.
                            balance.ReferenceDate = string.IsNullOrEmpty(item.referenceDate) ? DateTime.Now : item.referenceDate.Convert();
                            balances.Add(balance);
                        }
                    }
                    // Awaited, so an exception thrown by the callback propagates out of this
                    // method's Task.
                    await onSuccess(balances);
                }
            }
            else
            {
                if (onFailure != null)
                {
                    await onFailure(result.Status);
                }
            }
        }

        /// <summary>
        /// Both callbacks are optional; a call with neither still performs the POST and discards
        /// the result.
        /// </summary>
        public async Task GetAnnualStatementsAsync(Func<List<AnnualStatement>, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null)
        {
            var annualStatementsResult =
                await MobileApiService.ExecutePostAsync<AnnualStatementsResponse>(AnnualStatementsResource);

            if (annualStatementsResult.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    var annualStatements = new List<AnnualStatement>();
                    // Unlike the holiday balance call, the list is not null-checked, so a
                    // successful response without annualStatements throws here.
                    foreach (var asJson in annualStatementsResult.Data.annualStatements)
                    {
                        // Only the document id and fiscal year are copied, and the response order
                        // is preserved.
                        var annualStatement = new AnnualStatement();
                        annualStatement.DocumentId = asJson.documentId;
                        annualStatement.FiscalYear = asJson.fiscalYear;
                        annualStatements.Add(annualStatement);
                    }
                    await onSuccess(annualStatements);
                }
            }
            else
            {
                if (onFailure != null)
                {
                    await onFailure(annualStatementsResult.Status);
                }
            }
        }

        /// <summary>
        /// Posts the document id and, on success, hands the document's data string to onSuccess.
        /// Apart from its resource and types, it follows the same steps as GetPayslipAsync.
        /// </summary>
        public async Task GetAnnualStatementDocumentAsync(long documentId, Func<String, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null)
        {
            var annualStatementDocumentRequest = new AnnualStatementDocumentRequest { documentId = documentId };
            var annualStatementDocumentResult =
                await MobileApiService.ExecutePostAsync<AnnualStatementDocumentResponse>(AnnualStatementDocumentResource, annualStatementDocumentRequest);

            if (annualStatementDocumentResult.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    // Passes the document payload string through unchanged; a success without a
                    // document object throws here.
                    await onSuccess(annualStatementDocumentResult.Data.annualStatementDocument.data);
                }
            }
            else
            {
                if (onFailure != null)
                {
                    await onFailure(annualStatementDocumentResult.Status);
                }
            }
        }

        /// <summary>
        /// Same flow as GetAnnualStatementDocumentAsync, but for one payslip document.
        /// </summary>
        public async Task GetPayslipAsync(long documentId, Func<string, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null)
        {
            var payslipRequest = new PayslipDocumentRequest { documentId = documentId };
            var payslipResult =
                await MobileApiService.ExecutePostAsync<PayslipDocumentResponse>(PayslipDocumentResource, payslipRequest);

            if (payslipResult.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    // A success response without data or without payslipDocument throws a
                    // NullReferenceException here instead of reaching onFailure.
                    await onSuccess(payslipResult.Data.payslipDocument.data);
                }
            }
            else
            {
                if (onFailure != null)
                {
                    await onFailure(payslipResult.Status);
                }
            }
        }

        /// <summary>
        /// The three numeric parameters are only copied into the request; nothing here validates
        /// them.
        /// </summary>
        public async Task GetPayslipsAsync(int maxResult, Func<List<PayslipWeek>, Task> onSuccess = null,
            Func<ServiceStatus, Task> onFailure = null, int year = 0, int week = 0)
        {
            // Year and week default to 0, which are sent as they are; the request object always
            // carries all three fields.
            var payslipRequest = new PayslipsRequest { maxResult = maxResult, year = year, week = week };
            var payslipsResult =
                await MobileApiService.ExecutePostAsync<PayslipsResponse>(PayslipsResource, payslipRequest);
            
            if (payslipsResult.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    var payslipWeeks = new List<PayslipWeek>();
                    // A success response whose weeks list is null throws here, as in the payments
                    // call.
                    foreach (var weekJson in payslipsResult.Data.weeks)
                    {
                        // The raw start date string is passed as the week key, in addition to the
                        // converted StartDate.
                        var payslipWeek = new PayslipWeek(weekJson.startDate) 
                        {
                            StartDate = weekJson.startDate.Convert(),
                            EndDate = weekJson.endDate.Convert(),
                            Year = weekJson.year,
                            Week = weekJson.weekNumber
                        };
                        // Payslips must be attached before the week is added so callers receive
                        // complete weeks.
                        AddPayslips(payslipWeek, weekJson.payslips);
                        // Weeks are kept in response order; nothing is sorted here.
                        payslipWeeks.Add(payslipWeek);
                    }
                    await onSuccess(payslipWeeks);
                }
            }
            else
            {
                if (onFailure != null)
                {
                    await onFailure(payslipsResult.Status);
                }
            }

        }

        /// <summary>
        /// Like GetPayslipsAsync but without year and week, and each PaymentWeek receives both its
        /// payments and its payslips.
        /// </summary>
        public async Task GetPaymentsAsync(int maxResult, Func<List<PaymentWeek>, Task> onSuccess = null,
            Func<ServiceStatus, Task> onFailure = null)
        {
            var paymentsRequest = new PaymentsRequest { maxResult = maxResult };
            var paymentsResult =
                await MobileApiService.ExecutePostAsync<PaymentsResponse>(PaymentsResource, paymentsRequest);
            if (paymentsResult.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    var paymentWeeks = new List<PaymentWeek>();
                    foreach (var weekJson in paymentsResult.Data.weeks)
                    {
                        var paymentWeek = new PaymentWeek(weekJson.startDate) 
                        {
                            StartDate = weekJson.startDate.Convert(),
                            EndDate = weekJson.endDate.Convert(),
                            Year = weekJson.year,
                            Week = weekJson.weekNumber
                        };
                        // Payments go in before payslips; a null payments or payslips list throws
                        // inside the helpers.
                        AddPayments(paymentWeek, weekJson.payments);
                        AddPayslips(paymentWeek, weekJson.payslips);
                        // The week is added only after both helpers have filled it, so the
                        // callback receives complete weeks.
                        paymentWeeks.Add(paymentWeek);
                    }
                    await onSuccess(paymentWeeks);
                }
            }
            else
            {
                if (onFailure != null)
                {
                    await onFailure(paymentsResult.Status);
                }
            }
        }

        /// <summary>
        /// Converts each payment's date string and appends the payment to the week through
        /// AddPayment, keeping response order.
        /// </summary>
        private static void AddPayments(PaymentWeek paymentWeek, List<PaymentJson> payments)
        {
            // The list is enumerated directly, so a null list from the response throws.
            foreach (var paymentJson in payments)
            {
                var payment = new Payment()
                {
                    PayDate = paymentJson.paymentDate.Convert(),
                    Amount = paymentJson.amount,
                    BankNumber = paymentJson.bankNumber,
                    Benificiant = paymentJson.beneficiant,
                    Description = paymentJson.description
                };
                paymentWeek.AddPayment(payment);
            }
        }

        /// <summary>
        /// Takes a PayslipWeek, so it serves both payslip weeks and the PaymentWeek instances that
        /// the payments call passes in. Each JSON payslip is converted, given a status and period
        /// type, and appended to the week.
        /// </summary>
        private static void AddPayslips(PayslipWeek week, List<PayslipDetailJson> payslips)
        {
            foreach (var payslipJson in payslips)
            {
                // For example, payslipStatus "NEW" gives PayslipStatus.New, while "new", "UPDATED"
                // or null give PayslipStatus.Update.
                var payslip = new Payslip()
                {
                    DocumentId = payslipJson.documentId,
                    CreationDate = payslipJson.creationDate.Convert(),
                    CreationWeek = payslipJson.creationWeek,
                    FiscalYear = payslipJson.fiscalYear,
                    Period = payslipJson.period,
                    PayslipStatus = PayslipStatusNew.Equals(payslipJson.payslipStatus)
                        ? PayslipStatus.New
                        : PayslipStatus.Update
                };

                // An unknown or null period type matches no case and leaves PeriodType at its
                // default value.
                switch (payslipJson.periodType)
                {
                    // For example, "W" gives PeriodType.Week, while "w" or any other letter
                    // matches nothing.
                    case PeriodTypeMonth:
                        payslip.PeriodType = PeriodType.Month;
                        break;
                    case PeriodTypePeriod:
                        payslip.PeriodType = PeriodType.Period;
                        break;
                    case PeriodTypeWeek:
                        payslip.PeriodType = PeriodType.Week;
                        break;

                }

                // The payslip is added even when its period type was not recognized.
                week.AddPayslip(payslip);
            }
        }
    }
}
