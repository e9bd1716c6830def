/*
 * Calls the mobile API's finance endpoints and reports each outcome through optional callbacks
 * instead of return values. Each method builds a request where the endpoint needs one, awaits
 * ExecutePostAsync on the injected IMobileApiService, and on ServiceStatus.Success passes the
 * data, either mapped by FinanceMapper or taken as a document string, to onSuccess; any other
 * status goes to onFailure with that status. Either callback may be null, in which case that
 * outcome is dropped without notice, and the returned Task completes only after the chosen
 * callback has finished.
 */
using System; 
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MeltaVo.Core;
 
using RestRequest = MeltaVo.Core.Services.Rest.Requests; 
using Json = MeltaVo.Core.Services.Rest.Responses.Finances;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;

namespace MeltaVo.Core.Code.Finances.Common.FinanceService
{
    public class FinanceService : IFinanceService
    {
        /// <summary>
        /// Resource paths passed to ExecutePostAsync: the two search paths take start and size
        /// paging, the document paths a document id, and the annual statements path no request
        /// body.
        /// </summary>
        private const string _paymentsResource = "finance/payments/search";
        private const string _payslipsResource = "finance/payslips/search";
        private const string _payslipDocumentResource = "finance/payslipDocument";
        private const string _annualStatementsResource = "finance/annualStatements";
        private const string _annualStatementDocumentResource = "finance/annualStatementDocument";
        /// <summary>
        /// Fixed page size sent as size by both searches; only the start value comes from the
        /// caller.
        /// </summary>
        private const int _defaultSearchSize = 20;

        private readonly IMobileApiService _mobileApiService;  

        public FinanceService(IMobileApiService mobileApiService)
        {
            _mobileApiService = mobileApiService;
        }

        /// <summary>
        /// Posts with no request body; on success the annualStatements list is mapped, and becomes
        /// an empty list if the response carries none.
        /// </summary>
        public async Task GetAnnualStatementsAsync(Func<List<AnnualStatement>, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null)
        {
            var annualStatementsResult = await _mobileApiService.ExecutePostAsync<Json.AnnualStatementsResponse>(_annualStatementsResource);
            if (annualStatementsResult.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    // Relies on Data being set whenever Status is Success; a null Data would throw
                    // here instead of reaching onFailure.
                    await onSuccess(FinanceMapper.CreateAnnualStatements(annualStatementsResult.Data.annualStatements));
                }
            }
            else
            {
                if (onFailure != null)
                {
                    // On failure only the status reaches the caller; no response data is passed
                    // on.
                    await onFailure(annualStatementsResult.Status);
                }
            }
        }

        /// <summary>
        /// Fetches one annual statement document by id; onSuccess receives the document's data
        /// string rather than a mapped model.
        /// </summary>
        public async Task GetAnnualStatementDocumentAsync(long documentId, Func<string, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null)
        {
            var request = new RestRequest.Finances.AnnualStatementDocumentRequest
            {
                documentId = documentId,
            };

            var result = await _mobileApiService.ExecutePostAsync<Json.AnnualStatementDocumentResponse>(_annualStatementDocumentResource, request);
            if (result.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    // Hands over the raw data string unchanged; any decoding is left to the
                    // callback.
                    await onSuccess(result.Data.annualStatementDocument.data);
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
        /// Same flow as the annual statement document method, against the payslip document resource
        /// and response type.
        /// </summary>
        public async Task GetPayslipAsync(long documentId, Func<string, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null)
        {

            var request = new RestRequest.Finances.PayslipDocumentRequest
            {
                documentId = documentId,
            };

            var payslipResult = await _mobileApiService.ExecutePostAsync<Json.PayslipDocumentResponse>(_payslipDocumentResource, request);
            
            if (payslipResult.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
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
        /// Requests one page of payslips beginning at startIndex; the mapped result carries the
        /// response's total alongside the page of items.
        /// </summary>
        public async Task SearchPayslipsAsync(int startIndex, Func<SearchPayslipsResult, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null)
        {

            var request = new RestRequest.Finances.PayslipsSearchRequest
            {
                start = startIndex,
                size = _defaultSearchSize,
            };

            var payslipsResult = await _mobileApiService.ExecutePostAsync<Json.PayslipsSearchResponse>(_payslipsResource, request);
            
            if (payslipsResult.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    await onSuccess(FinanceMapper.Create(payslipsResult.Data));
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
        /// Mirrors SearchPayslipsAsync for payments, with the same page size and the same callback
        /// rules.
        /// </summary>
        public async Task SearchPaymentsAsync(int startIndex, Func<SearchPaymentsResult, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null)
        {
            
            var request = new RestRequest.Finances.PaymentsSearchRequest
            {
                start = startIndex,
                size = _defaultSearchSize,
            };

            var paymentsResult = await _mobileApiService.ExecutePostAsync<Json.PaymentsSearchResponse>(_paymentsResource, request);

            if (paymentsResult.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    await onSuccess(FinanceMapper.Create(paymentsResult.Data));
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
    }
}
