/*
 * Per-step status; the member carrying description IN_PROGRESS is named Pending, and Unknown,
 * last, has no description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum FlowStepStatus
    {
        [Display(Description = "NOT_STARTED")]
        NotStarted,

        [Display(Description = "IN_PROGRESS")]
        Pending,

        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "ERROR")]
        Error,

        Unknown
    }
}
