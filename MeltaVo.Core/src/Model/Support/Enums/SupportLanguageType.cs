/*
 * Lists the languages offered for support with upper-case Display Descriptions: Dutch 0, English
 * 1, Polish 2.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Support.Enums
{
    public enum SupportLanguageType
    {
        [Display(Description = "DUTCH")]
        Dutch,

        [Display(Description = "ENGLISH")]
        English,

        [Display(Description = "POLISH")]
        Polish
    }
}
