/*
 * Request body pairing a job option code with an experience code and a free-text motivation.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoWorkExperienceJson
    {
        public string jobOptionCode { get; set; }

        public string experienceCode { get; set; }

        public string motivation { get; set; }
    }
}
