/*
 * Enumerates the three account languages, each with an upper-case Display Description. Dutch is 0
 * and the default.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums;
public enum AccountLanguageType
{
    [Display(Description = "DUTCH")] Dutch,
    [Display(Description = "ENGLISH")] English,
    [Display(Description = "POLISH")] Polish
}
