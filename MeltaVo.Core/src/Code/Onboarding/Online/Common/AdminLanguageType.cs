/*
 * Profile languages with uppercase descriptions; PreviewLanguageType holds the same first two
 * members but not Polish.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminLanguageType
    {
        [Display(Description = "DUTCH")]
        Dutch,

        [Display(Description = "ENGLISH")]
        English,

        [Display(Description = "POLISH")]
        Polish,
    }
}
