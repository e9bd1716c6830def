using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Controls.PickerWheel.ParcelableState;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.Recycling
{
    /// <summary>
    /// Keeps the item views that scrolled out of a wheel for reuse: views of real items and views
    /// of empty places (before the first or after the last item of a non-cyclic wheel) apart.
    /// </summary>
    public class WheelItemViewRecycler
    {
        private readonly BaseWheel _wheel;
        private readonly Stack<View> _items = new Stack<View>();
        private readonly Stack<View> _emptyItems = new Stack<View>();

        public WheelItemViewRecycler(BaseWheel wheel)
        {
            _wheel = wheel;
        }

        /// <summary>
        /// Removes the children of the layout whose item index lies outside the range and keeps
        /// them; returns the index of the first item still in the layout.
        /// </summary>
        public int RecycleItems(LinearLayout layout, int firstItem, ItemRange range)
        {
            int index = firstItem;
            for (int i = 0; i < layout.ChildCount;)
            {
                if (!range.Contains(index))
                {
                    RecycleView(layout.GetChildAt(i), index);
                    layout.RemoveViewAt(i);
                    if (i == 0)
                    {
                        firstItem++;
                    }
                }
                else
                {
                    i++;
                }
                index++;
            }
            return firstItem;
        }

        public View GetItemView() => _items.Count > 0 ? _items.Pop() : null;

        public View GetEmptyView() => _emptyItems.Count > 0 ? _emptyItems.Pop() : null;

        public void ClearAllCache()
        {
            _items.Clear();
            _emptyItems.Clear();
        }

        private void RecycleView(View view, int index)
        {
            int count = _wheel.Adapter?.ItemCount ?? 0;
            if ((index < 0 || index >= count) && !_wheel.IsCyclic)
            {
                _emptyItems.Push(view);
            }
            else
            {
                _items.Push(view);
            }
        }
    }
}
