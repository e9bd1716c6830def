/*
 * Builds the week and day rows of a Go cluster from the view type that the template selector gives
 * each item. View type 0 inflates a week holder and 1 a day holder; any other value falls back to
 * the base adapter. On every bind, a week holder's IsFirstItem flag is reset from its position.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Droid.Code.Go.GoDetail.ViewHolders;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Droid.Code.Go.GoDetail.TemplateSelectors;

namespace MeltaVo.Droid.Code.Go.GoDetail.Adapters;

public class GoClusterWeeksAdapter : ListViewAdapter
{
    public GoClusterWeeksAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

    
    public override RecyclerView.ViewHolder? OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
        // Throws NullReferenceException if the selector is not a
        // GoDetailClusterWeeksTemplateSelector.
        var layoutId = (ItemTemplateSelector as GoDetailClusterWeeksTemplateSelector)!.GetItemLayoutId(viewType);

        switch (viewType)
        {
            // 0 corresponds to GoClusterWeek items in the selector.
            case 0:
            {
                var view = context.BindingInflate(Resource.Layout.item_go_detail_cluster_week, parent, false);
                return new GoDetailClusterWeekViewHolder(view, context);
            }
            
            // 1 corresponds to GoClusterDay items.
            case 1:
            {
                var view = context.BindingInflate(Resource.Layout.item_go_detail_cluster_day, parent, false);
                return new GoDetailClusterDayViewHolder(view, context);
            }
            
            default:
                return base.OnCreateViewHolder(parent, viewType);
        }
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        base.OnBindViewHolder(holder, position);

        if (holder is GoDetailClusterWeekViewHolder weekViewHolder)
            weekViewHolder.IsFirstItem = position == 0;
    }
    
    public override int GetItemViewType(int position)
    {
        var item = GetItem(position);
        // The item and the selector are both forced non-null here.
        return ItemTemplateSelector!.GetItemViewType(item!);
    }
}
