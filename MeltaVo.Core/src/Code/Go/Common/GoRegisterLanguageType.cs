/*
 * Registration languages, coded DUTCH, ENGLISH and POLISH through Display Descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum GoRegisterLanguageType
    {
        [Display(Description = "DUTCH")]
        Dutch,

        [Display(Description = "ENGLISH")]
        English,

        [Display(Description = "POLISH")]
        Polish,
    }
}
