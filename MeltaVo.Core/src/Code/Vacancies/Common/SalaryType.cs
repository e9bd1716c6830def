using System.ComponentModel.DataAnnotations;

#pragma warning disable 1591  //Ignore missing XML comment warning

namespace MeltaVo.Core.Code.Vacancies.Common;

/// <summary>
/// Descriptions are the wire names of each salary period; members have no explicit numbers.
/// </summary>
public enum SalaryType
{
    [Display(Description = "YEAR")] Year,
    [Display(Description = "MONTH")] Month,
    [Display(Description = "PERIOD")] Period,
    [Display(Description = "WEEK")] Week,
    [Display(Description = "DAY")] Day,
    [Display(Description = "HOUR")] Hour
}
