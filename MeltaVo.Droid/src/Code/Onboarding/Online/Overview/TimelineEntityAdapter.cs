/*
 * Creates the view holders for the onboarding overview timeline list, choosing a layout and a
 * holder class for each item view type through ItemTemplateSelector. Title cells get a
 * FlowTitleViewHolder, and step cells get a FlowStepInfoViewHolder that receives the adapter's two
 * button commands. Any other type falls back to the base adapter.
 */
using Android.Content;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Onboarding.Online.Overview;

namespace MeltaVo.Droid.Code.Onboarding.Online.Overview
{
    public class TimelineEntityAdapter : ListViewAdapter
    {
        /// <summary>
        /// Copied into each step holder when it is created, so these must be assigned before the
        /// list creates holders; later assignments don't reach existing holders.
        /// </summary>
        public IMvxAsyncCommand<TimelineEntity> ButtonStartSubflowClickCommand;
        public IMvxAsyncCommand<TimelineEntity> SecondButtonClickCommand;
        
        public TimelineEntityAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var layoutId = ItemTemplateSelector.GetItemLayoutId(viewType);
            switch (viewType)
            {
                case (int)CellType.FlowTitle:
                {
                    // Each holder gets its own binding context that shares the adapter's
                    // LayoutInflaterHolder, so its bindings are scoped to that one cell.
                    var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                    // attachToRoot is false because the RecyclerView attaches the view itself.
                    var view = context.BindingInflate(layoutId, parent, false);
                    var viewHolder = new FlowTitleViewHolder(view, context)
                    {
                        Id = layoutId
                    };
                    return viewHolder;
                }
                case (int)CellType.FlowStepInfo:
                {
                    var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                    var view = context.BindingInflate(layoutId, parent, false);
                    var viewHolder = new FlowStepInfoViewHolder(view, context, ButtonStartSubflowClickCommand, SecondButtonClickCommand)
                    {
                        Id = layoutId
                    };
                    return viewHolder;
                }
                default:
                    return base.OnCreateViewHolder(parent, viewType);
            }
        }

        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            return ItemTemplateSelector.GetItemViewType(item);
        }
    }
}
