/*
 * Vacancy content that adds an optional contact person block to the title and description.
 */
namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class ContactVacancyContentJson : BaseVacancyContentJson
    {
        public VacancyContactPersonJson? contactPerson { get; set; }
    }
}
