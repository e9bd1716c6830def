/*
 * Handles failed service statuses and maps them to messages; CallerMemberName fills
 * serviceCallMethodName with the calling member's name when it is omitted.
 */
using MeltaVo.Core.Services;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.ServiceErrorHandling
{
    public interface IServiceErrorHandlingService
    {
        Task HandleErrorServiceResponse(ServiceStatus status, [System.Runtime.CompilerServices.CallerMemberName] string serviceCallMethodName = "");
        string GetMessageForServiceError(ServiceStatus status);
    }
}
