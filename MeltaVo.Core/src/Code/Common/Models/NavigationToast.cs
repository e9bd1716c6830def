/*
 * Pairs a toast state with the text the toast shows.
 */
using MileFen.Core.Enums;

namespace MeltaVo.Core.Code.Common.Models
{
    public class NavigationToast
    {
        public ToastState ToastState { get; set; }

        public string ToastText { get; set; }
    }
}
