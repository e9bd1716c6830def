/*
 * Wraps the expenses endpoints of the mobile API behind IExpensesService. Each method builds a
 * request, sends it through the injected IMobileApiService and awaits exactly one of two
 * caller-supplied callbacks before it returns. Success callbacks receive domain objects built by
 * ExpensesMapper, or enum values converted from the server's result text with
 * ToEnumFromDescription. Failure callbacks receive the ServiceStatus as it came back.
 * StartTravelDeclarationAsync reports a DeclarationId, which is the kind of value the attachment,
 * assignment and submit calls take. No method here catches exceptions, so anything thrown by the
 * API call or by a callback reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Expenses;
using MeltaVo.Core.Services.Rest.Responses.Expenses;
using MeltaVo.Core.Utils;
using RestSharp.Portable;

namespace MeltaVo.Core.Code.Expenses.Common.ExpensesService
{
    public class ExpensesService : IExpensesService
    {
        /// <summary>
        /// Multipart form field name under which the uploaded file is sent.
        /// </summary>
        private const string _parameterNameFile = "file";
        /// <summary>
        /// Used as an HTTP header name on upload, not as a form field or body property.
        /// </summary>
        private const string _parameterNameDeclarationId = "declarationId";
        private const string _urlGetWeeks = "expenses/weeks";
        /// <summary>
        /// string.Format puts the year at {0} and the week number at {1}; neither value is
        /// URL-encoded.
        /// </summary>
        private const string _urlGetExpenses = "expenses/get?year={0}&weekNumber={1}";
        /// <summary>
        /// The document id is inserted as given, without URL encoding; the same holds for the
        /// declaration id in the assignments template below.
        /// </summary>
        private const string _urlGetAttachment = "expenses/attachment/get?documentId={0}";
        private const string _urlGetAssignments = "expenses/assignments?declarationId={0}";
        private const string _urlStartExpenses = "expenses/start";
        private const string _urlSubmitExpenses = "expenses/submit";
        private const string _urlAddAttachment = "expenses/attachment/add";
        private const string _urlDeleteAttachment = "expenses/attachment/delete";

        private readonly IMobileApiService _mobileApiService;

        /// <summary>
        /// Takes the API client that every method in this class sends its request through.
        /// </summary>
        public ExpensesService(IMobileApiService mobileApiService)
        {
            _mobileApiService = mobileApiService;
        }

        /// <summary>
        /// Implemented explicitly, so it can be called only through an IExpensesService reference,
        /// which also supplies the default cancellation token. temporaryUploadingId is never sent
        /// to the server. It is only passed back to whichever callback runs, so the caller can
        /// match the result to its pending upload.
        /// </summary>
        async Task IExpensesService.AddAttachmentAsync(
            string declarationId,
            string temporaryUploadingId,
            Stream fileInputStream,
            string fileName,
            string contentType,
            Func<AddAttachmentResultType, string, string, Task> onSuccessAsync,
            Func<ServiceStatus, string, Task> onFailureAsync,
            CancellationToken cancellationToken)
        {
            // Built by hand as a multipart POST, unlike the other calls, which use the ExecutePost
            // and ExecuteGet helpers. This is the only call that receives the cancellation token.
            RestRequest restRequest = new RestRequest
            {
                Resource = _urlAddAttachment,
                Method = Method.POST,
                ContentCollectionMode = ContentCollectionMode.MultiPart
            };
            restRequest.AddHeader(_parameterNameDeclarationId, declarationId);
            // The stream is read when the request executes, so it must stay open until the await
            // below completes; nothing in this method disposes it.
            restRequest.AddFile(_parameterNameFile, fileInputStream, fileName, contentType);
            var result = await _mobileApiService.ExecuteAsync<AddAttachmentExpensesResponse>(restRequest, cancellationToken);
            // There are three outcomes. On success, the resultType text is converted with Error as
            // the fallback and passed along with the new documentId. A RequestEntityTooLarge
            // status still goes to onSuccessAsync, as InvalidFileSize with a null documentId. Any
            // other status goes to onFailureAsync.
            if (result.Status == ServiceStatus.Success)
                await onSuccessAsync(result.Data.resultType.ToEnumFromDescription(AddAttachmentResultType.Error), result.Data.documentId, temporaryUploadingId);
            else if (result.Status == ServiceStatus.RequestEntityTooLarge)
                await onSuccessAsync(AddAttachmentResultType.InvalidFileSize, null, temporaryUploadingId);
            else
                await onFailureAsync(result.Status, temporaryUploadingId);
        }

        /// <summary>
        /// Posts both ids in the request body. documentId, not a server value, is passed to
        /// whichever callback runs, so the caller can tell which attachment the result concerns.
        /// </summary>
        async Task IExpensesService.DeleteAttachmentAsync(
            string declarationId,
            string documentId,
            Func<DeleteAttachmentResultType, string, Task> onSuccessAsync,
            Func<ServiceStatus, string, Task> onFailureAsync)
        {
            DeleteAttachmentExpensesRequest request = new DeleteAttachmentExpensesRequest
            {
                declarationId = declarationId,
                documentId = documentId
            };
            var result = await _mobileApiService.ExecutePostAsync<DeleteAttachmentExpensesResponse>(_urlDeleteAttachment, request);
            if (result.Status == ServiceStatus.Success)
                await onSuccessAsync(result.Data.resultType.ToEnumFromDescription(DeleteAttachmentResultType.Error), documentId);
            else
                await onFailureAsync(result.Status, documentId);
        }

        /// <summary>
        /// Server-side refusals such as NoAttachments or MayNotDeclare arrive through
        /// onSuccessAsync as converted enum values, with Error as the fallback. onFailureAsync sees
        /// only statuses other than Success.
        /// </summary>
        async Task IExpensesService.SubmitTravelDeclarationAsync(
            ExpensesSubmitData expensesSubmitData,
            Func<SubmitExpensesDeclarationResultType, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync)
        {
            SubmitExpensesDeclarationRequest request = new SubmitExpensesDeclarationRequest
            {
                amount = expensesSubmitData.Amount,
                assignmentCode = expensesSubmitData.AssignmentCode,
                declarationId = expensesSubmitData.DeclarationId
            };
            var result = await _mobileApiService.ExecutePostAsync<SubmitExpensesDeclarationResponse>(_urlSubmitExpenses, request);
            if (result.Status == ServiceStatus.Success)
                await onSuccessAsync(result.Data.resultType.ToEnumFromDescription(SubmitExpensesDeclarationResultType.Error));
            else
                await onFailureAsync(result.Status);
        }

        /// <summary>
        /// Every declaration started here is a travel declaration. Its type name comes from
        /// converting ExpensesType.Travel with GetDescriptionFromEnumValue, and the year and week
        /// come from the ExpensesWeek passed in.
        /// </summary>
        async Task IExpensesService.StartTravelDeclarationAsync(ExpensesWeek expensesWeek, Func<ExpensesMetadata, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            StartExpensesDeclarationRequest request = new StartExpensesDeclarationRequest
            {
                expensesType = new ExpensesTypeJson
                {
                    name = ExpensesType.Travel.GetDescriptionFromEnumValue()
                },
                year = expensesWeek.Year,
                weekNumber = expensesWeek.WeekNumber
            };
            var result = await _mobileApiService.ExecutePostAsync<StartExpensesDeclarationResponse>(_urlStartExpenses, request);
            if (result.Status == ServiceStatus.Success)
            {
                // Only these four response fields reach the caller: the new declaration id and its
                // attachment limits.
                ExpensesMetadata expensesMetadata = new ExpensesMetadata
                {
                    AttachmentsRequired = result.Data.attachmentsRequired,
                    DeclarationId = result.Data.declarationId,
                    MaxAllowedAttachments = result.Data.maxAllowedAttachments,
                    MaxAllowedFileSize = result.Data.maxAllowedFileSize
                };
                await onSuccessAsync(expensesMetadata);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// The declaration id goes into the query string, and the returned assignments are mapped
        /// through ExpensesMapper before the callback runs.
        /// </summary>
        async Task IExpensesService.GetAssignmentsAsync(string declarationId, Func<List<ExpensesAssignment>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<GetAssignmentsExpensesResponse>(string.Format(_urlGetAssignments, declarationId), null);
            if (result.Status == ServiceStatus.Success)
                await onSuccessAsync(ExpensesMapper.CreateExpensesAssignments(result.Data.assignments));
            else
                await onFailureAsync(result.Status);
        }

        /// <summary>
        /// Passes the response's data bytes to the caller unchanged.
        /// </summary>
        async Task IExpensesService.GetAttachmentDataAsync(string documentId, Func<byte[], Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<GetAttachmentExpensesResponse>(string.Format(_urlGetAttachment, documentId), null);
            if (result.Status == ServiceStatus.Success)
                await onSuccessAsync(result.Data.data);
            else
                await onFailureAsync(result.Status);
        }

        /// <summary>
        /// Maps the allowed types and all declarations, then reports two things: whether Travel is
        /// allowed, and only the travel declarations. For example, declarations of types Travel,
        /// Unknown and Travel yield a list of the two travel ones. An allowed-type list without
        /// Travel yields false even when travel declarations exist.
        /// </summary>
        async Task IExpensesService.GetTravelDeclarationsAsync(ExpensesWeek expensesWeek, Func<bool, List<ExpensesDeclaration>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<GetDeclaredExpensesResponse>(string.Format(_urlGetExpenses, expensesWeek.Year, expensesWeek.WeekNumber), null);
            if (result.Status == ServiceStatus.Success)
            {
                List<ExpensesType> allowedExpensesTypes = ExpensesMapper.CreateExpensesTypes(result.Data.allowedExpensesTypes);
                List<ExpensesDeclaration> declarations = ExpensesMapper.CreateExpensesDeclarations(result.Data.declarations);
                await onSuccessAsync(
                    allowedExpensesTypes.Contains(ExpensesType.Travel),
                    declarations.FindAll(d => d.ExpensesType == ExpensesType.Travel));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Fetches the weeks and maps them through ExpensesMapper before calling back.
        /// </summary>
        async Task IExpensesService.GetWeeksAsync(Func<List<ExpensesWeek>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<ExpensesWeekResponse>(_urlGetWeeks, null);
            if (result.Status == ServiceStatus.Success)
                await onSuccessAsync(ExpensesMapper.CreateExpensesWeeks(result.Data.weeks));
            else
                await onFailureAsync(result.Status);
        }
    }
}
