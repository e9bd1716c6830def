/*
 * Plain bag of five strings; the direct-apply form reads the vacancy and motivations as JSON, plus
 * email and phone.
 */
namespace MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyForm;

public class VacanciesDirectApplyNavigationParameter
{
    public string VacancyItem { get; set; }

    public string PreviousMotivations { get; set; }

    public string Email { get; set; }

    public string PhoneNumber { get; set; }

    public string SourceListName { get; set; }
}
