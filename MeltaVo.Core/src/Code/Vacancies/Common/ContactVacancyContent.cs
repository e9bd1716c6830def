/*
 * Vacancy content that adds a contact person to the inherited title and description.
 */
namespace MeltaVo.Core.Code.Vacancies.Common
{
    public class ContactVacancyContent : BaseVacancyContent
    {
        public VacancyContactPerson ContactPerson { get; set; }
    }
}
