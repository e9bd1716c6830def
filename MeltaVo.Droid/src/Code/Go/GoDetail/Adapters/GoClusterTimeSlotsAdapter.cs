/*
 * Builds the time slot rows of a Go cluster, choosing the layout and holder from the view type
 * that the template selector gives each item. View type 0 makes an optional slot holder and 1 a
 * mandatory one. Any other value, including the selector's -1, falls back to the base adapter.
 * When bound, the holder at position 0 is marked as the first item.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Droid.Code.Go.GoDetail.ViewHolders;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Droid.Code.Go.GoDetail.TemplateSelectors;

namespace MeltaVo.Droid.Code.Go.GoDetail.Adapters;

public class GoClusterTimeSlotsAdapter : ListViewAdapter
{
    public GoClusterTimeSlotsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

    
    public override RecyclerView.ViewHolder? OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
        // The null-forgiving cast throws NullReferenceException if ItemTemplateSelector is not a
        // GoDetailClusterTimeSlotsTemplateSelector.
        var layoutId = (ItemTemplateSelector as GoDetailClusterTimeSlotsTemplateSelector)!.GetItemLayoutId(viewType);

        switch (viewType)
        {
            // Matches the selector's value for MultipleJobs, so those jobs get the optional slot
            // layout.
            case 0:
            {
                var view = context.BindingInflate(Resource.Layout.item_go_detail_cluster_time_slot_optional, parent, false);
                return new GoDetailClusterOptionalTimeSlotViewHolder(view, context);
            }
            
            // Matches the selector's value for LongJobs, so those jobs get the mandatory slot
            // layout.
            case 1:
            {
                var view = context.BindingInflate(Resource.Layout.item_go_detail_cluster_time_slot_mandatory, parent, false);
                return new GoDetailClusterMandatoryTimeSlotViewHolder(view, context);
            }
            
            default:
                // Reached for -1, which the selector returns for NoClusterJob and unlisted values.
                return base.OnCreateViewHolder(parent, viewType);
        }
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        base.OnBindViewHolder(holder, position);

        switch (holder)
        {
            case GoDetailClusterOptionalTimeSlotViewHolder optionalTimeSlotViewHolder:
                // Only the row at position 0 has IsFirstItem set to true; other positions do not
                // assign it.
                if (position == 0)
                    optionalTimeSlotViewHolder.IsFirstItem = true;
                break;
            
            case GoDetailClusterMandatoryTimeSlotViewHolder mandatoryTimeSlotViewHolder:
                if (position == 0)
                    mandatoryTimeSlotViewHolder.IsFirstItem = true;
                break;
        }
    }
    
    public override int GetItemViewType(int position)
    {
        var item = GetItem(position);
        // Delegates to the selector; the item is forced non-null and the selector must be set,
        // otherwise this throws.
        return ItemTemplateSelector!.GetItemViewType(item!);
    }
}
