/*
 * Sends row taps of a swipeable list through the list's selection logic before the normal item
 * click. The list is captured when the adapter is attached to a RecyclerView. A tap or long press
 * is offered to its OnItemTapped with the holder's DataContext, and only a tap the list does not
 * take falls back to the base handling.
 */
using System;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MileFen.Droid.Source.Molecules.ListViews.SwipeableListView
{
    /// <summary>
    /// Adapter of a swipeable list: row taps and long presses go to the list's selection first,
    /// and only then to ItemClick.
    /// </summary>
    public class SwipeableListViewAdapter : ListViewAdapter
    {
        /// <summary>
        /// Null until attached, or when the RecyclerView is not a SwipeableListView; then every tap
        /// goes straight to the base handlers.
        /// </summary>
        private SwipeableListView _listView;

        public SwipeableListViewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            base.OnAttachedToRecyclerView(recyclerView);
            _listView = recyclerView as SwipeableListView;
        }

        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            var item = (sender as IMvxRecyclerViewHolder)?.DataContext;
            if (_listView != null && _listView.OnItemTapped(item, false)) return;
            base.OnItemViewClick(sender, e);
        }

        protected override void OnItemViewLongClick(object sender, EventArgs e)
        {
            var item = (sender as IMvxRecyclerViewHolder)?.DataContext;
            if (_listView != null && _listView.OnItemTapped(item, true))
            {
                // Marks the long click consumed, so the press ends here once selection has taken
                // it.
                if (e is Android.Views.View.LongClickEventArgs longClick) longClick.Handled = true;
                return;
            }
            base.OnItemViewLongClick(sender, e);
        }
    }
}
