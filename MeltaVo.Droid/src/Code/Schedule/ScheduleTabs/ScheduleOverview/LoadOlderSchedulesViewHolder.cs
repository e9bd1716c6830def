/*
 * Binds a list row's left image and tint to a LoadOlder item and runs the older-shifts command
 * when a touch ends on the row's wrapper. The constructor finds the views, keeps the command,
 * subscribes to touches and applies the bindings, and Dispose unsubscribes. Unlike the load-more
 * row, this row never hides itself after use.
 */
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
    /// <summary>
    /// Row that loads older shifts when touched.
    /// </summary>
    public class LoadOlderSchedulesViewHolder : ListViewViewHolder
    {
        private readonly Context _context;
        private readonly Container _loadOlderWrapper;
        private readonly ListItem _loadOlderListItem;

        private IMvxAsyncCommand _onLoadOlderShiftClick;

        public LoadOlderSchedulesViewHolder(View view, IMvxAndroidBindingContext bindingContext, Context context, IMvxAsyncCommand onLoadOlderShiftClick) : base(view, bindingContext)
        {
            _context = context;
            _loadOlderWrapper = view.FindViewById<Container>(Resource.Id.schedule_load_older_wrapper);
            _loadOlderListItem = view.FindViewById<ListItem>(Resource.Id.schedule_load_older_list_item);
            _onLoadOlderShiftClick = onLoadOlderShiftClick;

            // Touch, not click; the command fires once per gesture, on the up event.
            // The handler is removed in Dispose.
            _loadOlderWrapper.Touch += OnItemTouched;
            
            SetStyling();
        }
        
        protected override void Dispose(bool disposing)
        {
            // The handler is removed only on an explicit dispose, before the base releases the
            // holder.
            if (disposing)
            {
                if (_loadOlderWrapper != null)
                {
                    _loadOlderWrapper.Touch -= OnItemTouched;
                }
            }
            
            base.Dispose(disposing);
        }

        private void OnItemTouched(object sender, View.TouchEventArgs e)
        {
            // A null event also compares unequal to Up and is ignored, as are Down and Move.
            if (e.Event?.Action != MotionEventActions.Up)
            {
                return;
            }

            // The command is not awaited and the row stays visible, so every lifted touch can
            // start another load.
            _onLoadOlderShiftClick.ExecuteAsync();
        }
         /// <summary>
         /// Binds only the image and its tint; the row text comes from the layout.
         /// </summary>
         private void SetStyling()
        {
            // The bindings read ImageResource and ImageTintColor from the LoadOlder item that is
            // the holder's data context.
            var set = this.CreateBindingSet<LoadOlderSchedulesViewHolder, LoadOlder>();

            set.Bind(_loadOlderListItem)
                .For(f => f.LeftImageResource)
                .To(vm => vm.ImageResource);
            
            set.Bind(_loadOlderListItem)
                .For(f => f.LeftImageTintColor)
                .To(vm => vm.ImageTintColor);

            set.Apply();
        }
    }
}
