/*
 * Apply URL body holding a vacancy id and a list of name-value tag pairs.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Vacancy
{
    public class VacancyApplyUrlRequest
    {
        public string? vacancyId { get; set; }
        /// <summary>
        /// Starts as an empty list, so a request with no tags sends an empty array unless the field
        /// is reassigned.
        /// </summary>
        public List<VacancyTagJson> tags = new List<VacancyTagJson>();
    }

    public class VacancyTagJson
    {
        public string? tagName { get; set; }
        public string? tagValue { get; set; }
    }
}
