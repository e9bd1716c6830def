/*
 * Shows toasts, optionally with an action button, tagged with an analytics component name.
 * Defaults are a gray, long toast, and CallerMemberName fills memberName with the calling member.
 */
using MileFen.Core.Enums;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.Toast
{
    public interface IAppToastService
    {
        Task ShowToast(string text, string viewModelAnalyticsComponentName,
            ToastState toastState = ToastState.Gray,
            ToastDuration toastDuration = ToastDuration.Long,
            [CallerMemberName] string memberName = "");

        Task ShowToastWithAction(string text, string buttonText, System.Func<Task> action, string viewModelAnalyticsComponentName,
            ToastState toastState = ToastState.Gray,
            ToastDuration toastDuration = ToastDuration.Long,
            [CallerMemberName] string memberName = "");

        /// <summary>
        /// Both parameters are optional; the component name defaults to null.
        /// </summary>
        Task ShowToastForGeneralError(string viewModelAnalyticsComponentName = null, [CallerMemberName] string memberName = "");
    }
}
