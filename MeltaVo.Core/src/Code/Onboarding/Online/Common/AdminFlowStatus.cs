/*
 * Administration flow states; code must write the last member as Succes, though its description
 * reads SUCCESS.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminFlowStatus
    {
        [Display(Description = "NOT_STARTED")]
        NotStarted,

        [Display(Description = "IN_PROGRESS")]
        InProgress,

        [Display(Description = "ERROR")]
        Error,

        [Display(Description = "SUCCESS")]
        Succes
    }
}
