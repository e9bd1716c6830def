/*
 * Declares toasts with plain text or with an action button and its async callback, both defaulting
 * to the success state and long duration.
 */
using System;
using System.Threading.Tasks;
using MileFen.Core.Enums;

namespace MileFen.Core.Services.Toasts
{
    public interface IToastService
    {
        Task ShowToast(string text, ToastState toastState = ToastState.Success, ToastDuration toastDuration = ToastDuration.Long);

        Task ShowToastWithAction(string text, string buttonText, Func<Task> action, ToastState toastState = ToastState.Success, ToastDuration toastDuration = ToastDuration.Long);
    }
}
