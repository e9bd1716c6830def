/*
 * Adapter for the schedule overview list: it maps each item to a view type through the item
 * template selector and builds a matching holder for types 0 to 4, each inflated with its own
 * binding context. The command properties must be set before holders are created, since each
 * holder receives its command at construction. Week rows also serve as sticky headers, and
 * SetStickyHeaderData styles both those rows and the floating header from the same Week data. On
 * every bind, the load-more row's wrapper is shown again, which undoes the hide done when it was
 * tapped.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.ListViews.StickyHeaderListView;
using MeltaVo.Core.Code.Schedule.Common;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview
{
    public class ScheduleOverviewAdapter : BaseStickyHeaderListViewAdapter
    {
        /// <summary>
        /// These commands are handed to holders in OnCreateViewHolder, and each holder keeps the
        /// value the property had at that moment.
        /// </summary>
        public IMvxAsyncCommand LoadOlderShiftsCommand { get; set; }
        public IMvxAsyncCommand LoadMoreShiftsCommand { get; set; }
        public IMvxAsyncCommand<Shift> ShiftCheckedCommand { get; set; }
        public IMvxAsyncCommand<Shift> DeclineButtonCommand { get; set; }
        public IMvxAsyncCommand<Shift> AcceptButtonCommand { get; set; }
        public IMvxAsyncCommand<Shift> ItemClickCommand { get; set; }

        public ScheduleOverviewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The layout id is only stored on the holder as Id; the layouts inflated below are
            // chosen by view type alone, not by this id.
            var layoutId = ItemTemplateSelector.GetItemLayoutId(viewType);
            switch (viewType)
            {
               case 0: 
                   // Each holder gets a fresh binding context that shares the adapter's layout
                   // inflater holder, so each row's bindings stay separate from those of the
                   // others.
                   var bindingContextL = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                   var viewL = bindingContextL.BindingInflate(Resource.Layout.list_item_schedules_overview_load_older, parent, false);
                   return new LoadOlderSchedulesViewHolder(viewL, bindingContextL, parent.Context, LoadOlderShiftsCommand){ Id = layoutId }; 
                
                case 1: 
                    var bindingContextW = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                    var viewW = bindingContextW.BindingInflate(Resource.Layout.list_item_schedules_overview_week, parent, false);
                    return new WeekViewHolder(viewW, bindingContextW, parent.Context){ Id = layoutId }; 
                
               case 2: 
                   var bindingContextSVH = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                   var viewSOVH = bindingContextSVH.BindingInflate(Resource.Layout.list_item_schedules_overview_schedule, parent, false);
                   return new ScheduleOverviewViewHolder(viewSOVH, bindingContextSVH, parent.Context, ShiftCheckedCommand, DeclineButtonCommand, AcceptButtonCommand, ItemClickCommand){ Id = layoutId }; 
               
               case 3: 
                   var bindingContextE = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                   var viewE = bindingContextE.BindingInflate(Resource.Layout.list_item_empty, parent, false);
                   return new EmptyViewHolder(viewE, bindingContextE, parent.Context){ Id = layoutId }; 
               
               case 4: 
                    var bindingContextLM = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                    var viewLM = bindingContextLM.BindingInflate(Resource.Layout.list_item_schedules_overview_load_more, parent, false);
                    return new LoadMoreSchedulesViewHolder(viewLM, bindingContextLM, parent.Context, LoadMoreShiftsCommand){ Id = layoutId }; 
               // Any other view type falls back to the base adapter's holder creation.
               default:
                   return base.OnCreateViewHolder(parent, viewType);
            }
        }
        
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            // Week rows inside the list get the same styling as the floating sticky header.
            if (holder is WeekViewHolder wK)
            {
                SetStickyHeaderData(wK.ItemView, position);
            }

            // A recycled load-more row may still have its wrapper hidden from an earlier tap, so
            // the wrapper is shown on every bind.
            if (holder is LoadMoreSchedulesViewHolder scheduleLoadMoreViewHolder)
            {
                scheduleLoadMoreViewHolder.ItemView.FindViewById<View>(Resource.Id.schedule_load_more_wrapper).Visibility = ViewStates.Visible;
            }
        }

        public override int GetItemViewType(int position)
        {
            // The view type comes from the selector and must be one of the cases in
            // OnCreateViewHolder or be handled by the base adapter.
            var item = GetItem(position);
            return ItemTemplateSelector.GetItemViewType(item);
        }
        
        public override int GetStickyHeaderLayout(int headerPosition)
        {
            // The header layout id is derived the same way as for a list row: from the item to its
            // view type, then from the view type to the layout id.
            var item = GetItem(headerPosition);
            var viewType = ItemTemplateSelector.GetItemViewType(item);
            var layoutId = ItemTemplateSelector.GetItemLayoutId(viewType);
            return layoutId;
        }

        public override void SetStickyHeaderData(View header, int headerPosition)
        {
            // Only Week items are styled; any other item at the header position leaves the header
            // view unchanged.
            if (GetItem(headerPosition) is Week week)
            {
                var color = week.PageBackgroundColor.ToNativeColor();
                header.SetBackgroundColor(color);

                var weekText = header.FindViewById<BodyMTextField>(Resource.Id.text_field_week_number);
                var lastRefreshText = header.FindViewById<BodySTextField>(Resource.Id.text_field_last_refresh);
                var weekIcon = header.FindViewById<ImageView>(Resource.Id.image_view_warning);
                var containerBackground = header.FindViewById<Android.Widget.LinearLayout>(Resource.Id.item_background);

                weekText.Text = week.FormattedTitle;
                lastRefreshText.Text = week.FormattedLastUpdatedDate;
                weekText.TextTintColor = week.WeekNumberTextTintColor;
                lastRefreshText.TextTintColor = week.LastRefreshTextTintColor;
                weekIcon.ImageResource = week.ImageResource;
                weekIcon.ImageTintColor = week.ImageTintColor;
                // The warning icon shows only when the week has changed shifts.
                weekIcon.IsHidden = !week.HasChangedShifts;
                containerBackground.SetBackgroundColor(Android.Graphics.Color.White);
                containerBackground.Alpha = 0.50f;
                // The half-transparent white overlay shows only for weeks loaded from cache; it is
                // the same overlay that EmptyViewHolder draws all the time.
                containerBackground.Visibility = week.LoadedFromCache ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Taps on the sticky header do nothing.
        /// </summary>
        public override void StickyHeaderClicked(int headerPosition)
        {
            
        }
    }
}
