/*
 * Carries a JSON list of earlier applications into the picker and the chosen motivation text back
 * out.
 */
namespace MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyPreviousMotivations
{
    public class VacanciesDirectApplyPreviousMotivationsNavigationParameter
    {
        public string PreviousMotivations { get; set; }

        public string ChosenPreviousMotivation { get; set; }
    }
}
