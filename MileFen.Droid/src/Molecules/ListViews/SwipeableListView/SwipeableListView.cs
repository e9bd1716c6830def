using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.ListView;

namespace MileFen.Droid.Source.Molecules.ListViews.SwipeableListView
{
    /// <summary>
    /// A list view whose rows can be swiped left or right (running the SwipeCommand of
    /// LeftSwipeAction or RightSwipeAction with the item) and, when Selectable, selected: a long
    /// press starts the selection mode, in which a tap flips the item's IsSelected and runs
    /// ItemSelectionChangedCommand.
    /// </summary>
    public class SwipeableListView : ListView, ISwipeableListView
    {
        private bool _inSelectionMode;

        public SwipeableListView(Context context) : base(context) { }
        public SwipeableListView(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected SwipeableListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public SwipeAction LeftSwipeAction { get; } = new SwipeAction();
        public SwipeAction RightSwipeAction { get; } = new SwipeAction();

        public bool Selectable { get; set; }

        /// <summary>
        /// Lets a two-way binding on InSelectionMode see the changes.
        /// </summary>
        public event EventHandler InSelectionModeChanged;

        public bool InSelectionMode
        {
            get => _inSelectionMode;
            set
            {
                var inSelectionMode = value && Selectable;
                var changed = inSelectionMode != _inSelectionMode;
                _inSelectionMode = inSelectionMode;
                if (changed) InSelectionModeChanged?.Invoke(this, EventArgs.Empty);
                if (_inSelectionMode || Items == null) return;
                foreach (var item in Items.OfType<ISelectableItem>())
                {
                    item.IsSelected = false;
                }
            }
        }

        public IMvxAsyncCommand<ISelectableItem> ItemSelectionChangedCommand { get; set; }

        public Task SwipeLeft(object item) => Swipe(LeftSwipeAction, item);

        public Task SwipeRight(object item) => Swipe(RightSwipeAction, item);

        /// <summary>
        /// Called by the rows: a tap in selection mode (or a long press) flips the selection of
        /// the item; returns whether the tap was taken for selecting.
        /// </summary>
        public bool OnItemTapped(object item, bool longPress)
        {
            if (!Selectable || !(item is ISelectableItem selectableItem)) return false;
            if (!_inSelectionMode && !longPress) return false;
            if (!_inSelectionMode) InSelectionMode = true;
            selectableItem.IsSelected = !selectableItem.IsSelected;
            ItemSelectionChangedCommand?.ExecuteAsync(selectableItem);
            return true;
        }

        private static Task Swipe(SwipeAction action, object item)
        {
            var command = action?.SwipeCommand;
            return command == null ? Task.CompletedTask : command.ExecuteAsync(item as ISelectableItem);
        }
    }
}
