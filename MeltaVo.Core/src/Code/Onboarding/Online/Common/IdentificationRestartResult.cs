/*
 * Outcome of restarting identification, Success or Error, passed to RestartIdentificationAsync's
 * success callback.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum IdentificationRestartResult
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "ERROR")]
        Error
    }
}
