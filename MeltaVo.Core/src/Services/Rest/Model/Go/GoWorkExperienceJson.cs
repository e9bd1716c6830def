/*
 * JSON entry linking a job option code and an experience code with a motivation text.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoWorkExperienceJson
    {
        public string jobOptionCode { get; set; }

        public string experienceCode { get; set; }

        public string motivation { get; set; }
    }
}
