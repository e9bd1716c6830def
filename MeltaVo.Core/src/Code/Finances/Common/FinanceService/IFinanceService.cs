/*
 * Asynchronous finance calls that report through callbacks: searches take a startIndex, and
 * documents are fetched by a long identifier and returned as strings. onSuccess and onFailure
 * default to null, so callers may omit either.
 */
using MeltaVo.Core.Services;
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Finances.Common.FinanceService
{
    public interface IFinanceService
    {
        Task SearchPaymentsAsync(int startIndex, Func<SearchPaymentsResult, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
        Task SearchPayslipsAsync(int startIndex, Func<SearchPayslipsResult, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
        /// <summary>
        /// Payslip and annual statement documents both arrive as strings via onSuccess.
        /// </summary>
        Task GetPayslipAsync(long documentId, Func<string, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
        Task GetAnnualStatementsAsync(Func<System.Collections.Generic.List<AnnualStatement>, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
        Task GetAnnualStatementDocumentAsync(long documentId, Func<string, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
    }
}
