/*
 * Maps week and day objects to view types by their runtime type, and maps view types back to their
 * layouts.
 */
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MeltaVo.Core.Code.Go.Common;

namespace MeltaVo.Droid.Code.Go.GoDetail.TemplateSelectors;

public class GoDetailClusterWeeksTemplateSelector : MvxTemplateSelector<object>
{
    public override int GetItemLayoutId(int fromViewType)
    {
        return fromViewType switch
        {
            0 => Resource.Layout.item_go_detail_cluster_week,
            1 => Resource.Layout.item_go_detail_cluster_day,
            _ => -1
        };
    }

    /// <summary>
    /// For example, a GoClusterDay yields 1, which GetItemLayoutId turns into
    /// item_go_detail_cluster_day; any other type yields -1.
    /// </summary>
    protected override int SelectItemViewType(object viewObject)
    {
        return viewObject switch
        {
            GoClusterWeek => 0,
            GoClusterDay => 1,
            _ => -1
        };
    }
}
