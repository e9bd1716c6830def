/*
 * Enumerates vacancy content item kinds. Unknown, value 3, has no Display Description string.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Vacancies.Common;
public enum VacancyContentItemType
{
    [Display (Description = "BULLET")]  Bullet,
    [Display(Description = "IMAGE")] Image,
    [Display(Description = "VIDEO")] Video,
    Unknown
}
