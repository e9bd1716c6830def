/*
 * Network languages, each with an upper-case Display description as its text form.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Network.Enums
{
    public enum NetworkLanguageType
    {
        [Display(Description = "DUTCH")]
        Dutch,
        [Display(Description = "ENGLISH")]
        English
    }
}
