/*
 * Callback-based contract for the expenses API. Methods report results through success and failure
 * callbacks rather than return values, and in ExpensesService each returned Task completes only
 * after one of the two callbacks has been awaited. Failure callbacks get a ServiceStatus. The two
 * attachment calls also pass back an id, so that several uploads or deletes in progress can be
 * told apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Expenses.Common.ExpensesService
{
    public interface IExpensesService
    {
        Task GetWeeksAsync(Func<List<ExpensesWeek>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

        Task GetTravelDeclarationsAsync(ExpensesWeek expensesWeek,
            Func<bool, List<ExpensesDeclaration>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetAttachmentDataAsync(string documentId, Func<byte[], Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetAssignmentsAsync(string declarationId, Func<List<ExpensesAssignment>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task StartTravelDeclarationAsync(ExpensesWeek expensesWeek, Func<ExpensesMetadata, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task SubmitTravelDeclarationAsync(ExpensesSubmitData expensesSubmitData,
            Func<SubmitExpensesDeclarationResultType, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task DeleteAttachmentAsync(string declarationId, string documentId, Func<DeleteAttachmentResultType, string, Task> onSuccessAsync,
            Func<ServiceStatus, string, Task> onFailureAsync);

        /// <summary>
        /// cancellationToken defaults to none, and this is the only method here that accepts one.
        /// Because ExpensesService implements it explicitly, this default applies only to calls
        /// made through the interface.
        /// </summary>
        Task AddAttachmentAsync(string declarationId, string temporaryUploadingId, Stream fileInputStream, string fileName, string contentType,
            Func<AddAttachmentResultType, string, string, Task> onSuccessAsync, Func<ServiceStatus, string, Task> onFailureAsync,
            CancellationToken cancellationToken = default(CancellationToken));
    }
}
