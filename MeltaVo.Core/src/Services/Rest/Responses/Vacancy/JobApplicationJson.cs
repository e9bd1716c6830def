/*
 * JSON shape for an application: title, date string, motivation and its vacancy.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
	public class JobApplicationJson
    {
		public string title { get; set; }

        public string appliedOn { get; set; }

		public string motivation { get; set; }

        public VacancyItemJson vacancyItem { get; set; }
    }
}
