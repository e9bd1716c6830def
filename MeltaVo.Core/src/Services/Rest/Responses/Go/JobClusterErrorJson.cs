/*
 * Error for one job in a cluster application, keyed by identifier.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class JobClusterErrorJson
    {
        public string identifier { get; set; }
        public string errorResult { get; set; }
    }
}
