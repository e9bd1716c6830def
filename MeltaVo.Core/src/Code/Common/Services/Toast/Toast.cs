/*
 * Hold the data of a toast that is kept for later display; the subclass adds a button label and
 * the async callback passed along with it.
 */
using System;
using System.Threading.Tasks;
using MileFen.Core.Enums;

namespace MeltaVo.Core.Code.Common.Services.Toast
{
    public class Toast
    {
        public string Text { get; set; }
        public ToastState ToastState { get; set; }
        public ToastDuration ToastDuration { get; set; }
        public string AnalyticsMethodName { get; set; }
    }

    public class ToastWithAction : Toast
    {
        public string ButtonText { get; set; }
        public Func<Task> Action { get; set; }
    }
}
