/*
 * Preview document languages, Dutch and English, with the same descriptions as AdminLanguageType
 * but without Polish.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum PreviewLanguageType
    {
        [Display(Description = "DUTCH")]
        Dutch,

        [Display(Description = "ENGLISH")]
        English,
    }
}
