/*
 * Full vacancy content: the inherited title and description plus an image URL, a list of content
 * items and an HTML flag.
 */
namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class VacancyContentJson : BaseVacancyContentJson
    {
        /// <summary>
        /// A JSON null here is skipped on reading, so containsHtml stays false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool containsHtml { get; set; }
        public string? imageUrl { get; set; }
        public List<VacancyContentItemJson>? contentItems { get; set; }
    }
}
