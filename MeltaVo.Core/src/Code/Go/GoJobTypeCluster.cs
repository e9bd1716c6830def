/*
 * Cluster kinds of Go jobs; Descriptions hold text keys for the tag labels, and NoClusterJob has
 * none.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go
{
    public enum GoJobTypeCluster
    {
        [Display(Description = "go.jobMetaData.tag.cluster.optional.label")]
        MultipleJobs,

        [Display(Description = "go.jobMetaData.tag.cluster.mandatory.label")]
        LongJobs,

        NoClusterJob
    }
}
