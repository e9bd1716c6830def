/*
 * A job application record holding a title, motivation text, the vacancy item it belongs to, and
 * an optional applied-on date that is written and read through CustomDateConverter.
 */
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class JobApplicationJson
    {
        public string? title { get; set; }
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime? appliedOn { get; set; }
        public string? motivation { get; set; }
        public VacancyItemJson? vacancyItem { get; set; }
    }
}
