/*
 * Contact person details attached to vacancy content: name, phone number, email, function and
 * image URL, all optional strings.
 */
namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class VacancyContactPersonJson
    {
        public string? name { get; set; }
        public string? phoneNumber { get; set; }
        public string? email { get; set; }
        public string? function { get; set; }
        public string? imageUrl { get; set; }
    }
}
