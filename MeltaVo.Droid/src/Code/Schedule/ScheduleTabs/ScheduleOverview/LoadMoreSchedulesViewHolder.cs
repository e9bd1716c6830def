/*
 * Holder for the row at the foot of the schedule list that asks for more shifts. Its list item is
 * bound to a LoadMore item's title, image and image tint. A tap runs the command handed in by the
 * adapter and hides the row's wrapper until the adapter binds the row again.
 */
using System;
using Android.Content;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Schedule.Common;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview
{
    public class LoadMoreSchedulesViewHolder : ListViewViewHolder
    {
        private readonly Container _loadMoreWrapper;
        private readonly ListItem _loadMoreListItem;

        /// <summary>
        /// Taken from the adapter's LoadMoreShiftsCommand when the holder is created, so a later
        /// change to that property does not reach this holder.
        /// </summary>
        private IMvxAsyncCommand _onLoadMoreShiftClick;

        public LoadMoreSchedulesViewHolder(View view, IMvxAndroidBindingContext bindingContext, Context context, IMvxAsyncCommand onLoadMoreShiftClick) : base(view, bindingContext)
        {
            _loadMoreWrapper = view.FindViewById<Container>(Resource.Id.schedule_load_more_wrapper);
            _loadMoreListItem = view.FindViewById<ListItem>(Resource.Id.schedule_load_more_list_item);
            _onLoadMoreShiftClick = onLoadMoreShiftClick;
            
            SetBinding();
        }
        
        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the wrapper is hidden right away and not after
            // the loading finishes.
            _onLoadMoreShiftClick.ExecuteAsync();
            // Only the wrapper is hidden; the adapter makes the wrapper visible again on every
            // rebind.
            _loadMoreWrapper.Visibility = ViewStates.Gone;
        }
         private void SetBinding()
        {
            // The bindings target LoadMore, so the row's data item is expected to be one.
            var set = this.CreateBindingSet<LoadMoreSchedulesViewHolder, LoadMore>();

            set.Bind(_loadMoreListItem)
                .For(v => v.Text)
                .To(vm => vm.Title);
            
            set.Bind(_loadMoreListItem)
                .For(v => v.LeftImageResource)
                .To(vm => vm.ImageResource);
            
            set.Bind(_loadMoreListItem)
                .For(v => v.LeftImageTintColor)
                .To(vm => vm.ImageTintColor);

            set.Apply();
        }
    }
}
