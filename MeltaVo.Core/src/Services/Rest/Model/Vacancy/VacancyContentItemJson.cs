/*
 * One typed content block of a vacancy, with description text and an optional image URL.
 */
namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class VacancyContentItemJson
    {
        public string? type { get; set; }
        public string? description { get; set; }
        public string? imageUrl { get; set; }
    }
}
