 /*
  * Apply flags for a vacancy, with AppliedOn left null when no date is set.
  */
 using System;

namespace MeltaVo.Core.Model.Vacancies
{
    public class VacancyApplyOptions
    {
        public bool CanApplyDirectly { get; set; }
        public bool HasApplied { get; set; }
        public DateTime? AppliedOn { get; set; }
    }
}
