/*
 * Lists document languages, each paired with an upper-case Description code.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.MyAgreements.Common
{
    public enum DocumentLanguageType
    {
        [Display(Description = "DUTCH")]
        Dutch,
        [Display(Description = "ENGLISH")]
        English,
        [Display(Description = "POLISH")]
        Polish
    }
}
