/*
 * Finance data operations that report results through callbacks instead of return values: each
 * call takes optional onSuccess and onFailure delegates, the latter receiving a ServiceStatus.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model;

namespace MeltaVo.Core.Services
{
    public interface IFinanceService
    {
        /// <summary>
        /// Haalt de weken met betalingen op
        /// </summary>
        /// <param name="maxResult">Het aantal weken met betalingen</param>
        Task GetPaymentsAsync(int maxResult, Func<List<PaymentWeek>, Task> onSuccess = null,
            Func<ServiceStatus, Task> onFailure = null);

        /// <summary>
        /// Haalt de weken met loonstroken op
        /// </summary>
        Task GetPayslipsAsync(int maxResult, Func<List<PayslipWeek>, Task> onSuccess = null,
            Func<ServiceStatus, Task> onFailure = null, int year = 0, int week = 0);

        /// <summary>
        /// Delivers the payslip document for the given id to onSuccess as a string.
        /// </summary>
        Task GetPayslipAsync(long documentId, Func<string, Task> onSuccess = null,
            Func<ServiceStatus, Task> onFailure = null);
        /// <summary>
        /// Annual statements take no count or filter, unlike payments and payslips.
        /// </summary>
        Task GetAnnualStatementsAsync(Func<List<AnnualStatement>, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
        /// <summary>
        /// Like GetPayslipAsync, hands the document for the given id to onSuccess as a string.
        /// </summary>
        Task GetAnnualStatementDocumentAsync(long documentId, Func<string, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
        Task GetHolidayBalanceAsync(Func<List<HolidayBalance>, Task> onSuccess = null,
            Func<ServiceStatus, Task> onFailure = null);
    }
}
