/*
 * Maps cluster jobs to view types by their cluster kind, and maps view types back to layouts. The
 * numbers must match the switch cases in GoClusterTimeSlotsAdapter.
 */
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MeltaVo.Core.Code.Go;
using MeltaVo.Core.Code.Go.Common;

namespace MeltaVo.Droid.Code.Go.GoDetail.TemplateSelectors;

public class GoDetailClusterTimeSlotsTemplateSelector : MvxTemplateSelector<GoClusterJob>
{
    /// <summary>
    /// The reverse of SelectItemViewType: 0 gives the optional layout, 1 the mandatory one, and
    /// anything else -1.
    /// </summary>
    public override int GetItemLayoutId(int fromViewType)
    {
        return fromViewType switch
        {
            0 => Resource.Layout.item_go_detail_cluster_time_slot_optional,
            1 => Resource.Layout.item_go_detail_cluster_time_slot_mandatory,
            _ => -1
        };
    }

    protected override int SelectItemViewType(GoClusterJob clusterJob)
    {
        // NoClusterJob and any unlisted value both map to -1, so such jobs get no optional or mandatory
        // layout.
        return clusterJob.GoJobTypeCluster switch
        {
            GoJobTypeCluster.MultipleJobs => 0,
            GoJobTypeCluster.LongJobs => 1,
            GoJobTypeCluster.NoClusterJob => -1,
            _ => -1
        };
    }
}
