/*
 * Apply body listing the request numbers of several jobs at once.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoApplyJobsOfClusterRequest
    {
        public List<string>? requestNumbers { get; set; }
    }
}
