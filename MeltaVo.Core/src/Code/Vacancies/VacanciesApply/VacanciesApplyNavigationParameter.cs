/*
 * Carries the id of the vacancy to open in the apply screen.
 */
namespace MeltaVo.Core.Code.Vacancies.VacanciesApply
{
    public class VacanciesApplyNavigationParameter
    {
        public string VacancyId { get; set; }
    }
}
