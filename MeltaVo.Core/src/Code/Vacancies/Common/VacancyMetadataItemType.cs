/*
 * Enumerates vacancy metadata kinds with upper-case Display Description strings. Unknown, the last
 * member with value 6, has none.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Vacancies.Common;
public enum VacancyMetadataItemType
{
    [Display(Description = "LOCATION")] Location,
    [Display(Description = "SALARY")] Salary,
    [Display(Description = "CONTRACT")] Contract,
    [Display(Description = "TIME")] Time,
    [Display(Description = "EDUCATION")] Education,
    [Display(Description = "COMPANY")] Company,
    Unknown
}
