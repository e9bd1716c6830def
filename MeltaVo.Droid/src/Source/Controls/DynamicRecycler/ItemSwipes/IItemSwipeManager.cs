/*
 * Declares the contract for tracking which swipeable list rows are open, both by adapter position
 * and by SwipeLayout, plus a SwipeMode setting that takes one of two values, Single or Multiple.
 */
using System.Collections.Generic;
using AndroidSwipeLayout;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemSwipes
{
    public interface IItemSwipeManager
    {
        void OpenItem(int position);
        void CloseItem(int position);
        void CloseAllExcept(SwipeLayout swipeLayout);
        List<int> OpenItems { get; }
        List<SwipeLayout> OpenLayouts { get; }
        void RemoveShownLayouts(SwipeLayout layout);
        bool IsOpen(int position);
        SwipeMode GetMode();
        void SetMode(SwipeMode mode);
    }

    public enum SwipeMode
    {
        Single,
        Multiple
    }
}
