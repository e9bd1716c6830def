/*
 * Turns home list items into card rows of two kinds. Items that are HomeMessage become exhausted
 * cards (view type 0), and any other item becomes a shortcuts card (view type 1). GetItemViewType
 * picks the type, and OnCreateViewHolder inflates the matching layout in its own binding context.
 * OnBindViewHolder binds through the base adapter, then builds the shortcut entries and pushes the
 * first row down from the top.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MileFen.Droid.Source.Molecules.ListViews;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Droid.Code.Home.Cards;
using MeltaVo.Core.Code.Home.Models;

namespace MeltaVo.Droid.Code.Home
{
    public class HomeAdapter : ListViewAdapter
    {
        public HomeAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Only type 0 maps to the exhausted-card layout; every other type value maps to the
            // shortcuts layout.
            var resourceId = viewType == 0 ? Resource.Layout.LstItemExhaustedCard : Resource.Layout.LstItemHomeShortcutsCard;
            switch (viewType)
            {
                case 0:
                    // Each holder gets a new binding context that shares the adapter's inflater
                    // holder, so each card binds to its own data context.
                    var exhaustedCardbindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                    var exhaustedCardView = exhaustedCardbindingContext.BindingInflate(resourceId, parent, false);
                    // The layout resource id is stored on the holder as its Id.
                    var viewHolder = new ExhaustedCardItemViewHolder(exhaustedCardView, exhaustedCardbindingContext) { Id = resourceId };
                    return viewHolder;
                case 1:
                    var shortcutsCardbindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                    var shortcutsCardView = shortcutsCardbindingContext.BindingInflate(resourceId, parent, false);
                    var shortcutsViewHolder = new ShortcutsViewHolder(shortcutsCardView, shortcutsCardbindingContext) { Id = resourceId };
                    return shortcutsViewHolder;
            }
                return base.OnCreateViewHolder(parent, viewType);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            if (holder is ShortcutsViewHolder shortcutsViewHolder)
            {
                // Runs on every bind, after the base binding, so the shortcut entries are rebuilt
                // each time a holder is reused.
                shortcutsViewHolder.CreateNavigationalListItems();
            }

            if (position == 0)
            {
                // Converts 15 dp to whole pixels for the first row's top margin; for example, at a
                // density of 2.0 this gives 30 px.
                var marginTop = (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 15, holder.ItemView.Context.Resources.DisplayMetrics);
                var param = holder.ItemView.LayoutParameters as RecyclerView.LayoutParams;
                param.TopMargin = marginTop;
                // The parameters are assigned back so that the view picks up the changed margin.
                holder.ItemView.LayoutParameters = param;
            }
        }

        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);

            // Any item that isn't a HomeMessage, including null, falls through to type 1.
            if (item is HomeMessage)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }
}
