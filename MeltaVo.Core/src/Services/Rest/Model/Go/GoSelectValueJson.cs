/*
 * Common JSON option shape of code, description and subtitle, shared by the country, job,
 * experience and education options.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoSelectValueJson
    {
        public string code { get; set; }

        public string description { get; set; }

        public string subtitle { get; set; }
    }
}
