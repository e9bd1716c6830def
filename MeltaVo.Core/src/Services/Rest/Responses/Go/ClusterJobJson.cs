/*
 * One job in a cluster, identified by request number, with start, end and publication-end dates as
 * strings.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class ClusterJobJson
    {
        public string requestNumber { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string publicationEndDate { get; set; }
    }
}
