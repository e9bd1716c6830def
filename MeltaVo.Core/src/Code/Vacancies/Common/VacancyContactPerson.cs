/*
 * Plain contact details of a vacancy's contact person, including an image URL, with no validation
 * or formatting.
 */
namespace MeltaVo.Core.Code.Vacancies.Common
{
    public class VacancyContactPerson
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Function { get; set; }
        public string ImageUrl { get; set; }
    }
}
