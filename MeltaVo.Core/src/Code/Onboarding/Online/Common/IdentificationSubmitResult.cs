/*
 * Identification submit outcomes; FilesMissing sits between Success and Error, at value 1.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum IdentificationSubmitResult
    {
        [Display(Description = "SUCCESS")]
        Success,
        
        [Display(Description = "FILES_MISSING")]
        FilesMissing,

        [Display(Description = "ERROR")]
        Error
    }
}
