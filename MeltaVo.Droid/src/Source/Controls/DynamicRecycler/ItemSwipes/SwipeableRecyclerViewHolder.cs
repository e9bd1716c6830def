/*
 * Holders for swipeable recycler rows keep a swipe layout plus two listener objects that report
 * swipe and layout events together with a row position. Each listener stores the position it was
 * created with and passes it to its callback, so a recycled holder can keep the same listener and
 * call SetPosition when it is rebound. Both listeners derive from Java.Lang.Object so they can be
 * handed to the Java swipe layout as callback interfaces.
 */
using System;
using Android.Views;
using AndroidSwipeLayout;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemSwipes
{
    public class SwipeableRecyclerViewHolder : RecyclerView.ViewHolder
    {
        public SwipeableRecyclerViewHolder(View view) : base(view) { }

        public SwipeLayout SwipeLayout { get; set; }
        /// <summary>
        /// Only stored here; setting this property does not register the listener with SwipeLayout,
        /// it just keeps the instance reachable for later SetPosition calls.
        /// </summary>
        public SwipeLayout.ISwipeListener SwipeMemory { get; set; }
        public SwipeLayout.IOnLayout OnLayoutListener { get; set; }
    }

    public class SwipeStateManagingLayoutListener : Java.Lang.Object, SwipeLayout.IOnLayout
    {
        public SwipeStateManagingLayoutListener(Int32 position, Action<SwipeLayout, Int32> onLayout)
        {
            mOnLayout = onLayout;
            mPosition = position;
        }

        /// <summary>
        /// Call this when the holder is rebound to another row, otherwise OnLayout keeps reporting
        /// the old position.
        /// </summary>
        public void SetPosition(Int32 pos)
        {
            mPosition = pos;
        }

        private Int32 mPosition;
        private Action<SwipeLayout, Int32> mOnLayout;

        #region - IOnLayout -

        /// <summary>
        /// Passes the layout with the stored position; a null callback turns this into a no-op.
        /// </summary>
        public void OnLayout(SwipeLayout vValue)
        {
            mOnLayout?.Invoke(vValue, mPosition);
        }

        #endregion
    }

    public class SwipeMemory : Java.Lang.Object, SwipeLayout.ISwipeListener
    {
        private Int32 mPosition;
        private Action<SwipeLayout, Int32> mOnClose;
        private Action<SwipeLayout, Int32> mOnStartOpen;
        private Action<SwipeLayout, Int32> mOnOpen;

        public SwipeMemory(Int32 position,
            Action<SwipeLayout, Int32> onClose,
            Action<SwipeLayout, Int32> onStartOpen,
            Action<SwipeLayout, Int32> onOpen)
        {
            mPosition = position;
            mOnClose = onClose;
            mOnStartOpen = onStartOpen;
            mOnOpen = onOpen;
        }

        public void SetPosition(Int32 position)
        {
            mPosition = position;
        }

        #region - ISwipeListener -

        public void OnClosed(SwipeLayout layout)
        {
            mOnClose?.Invoke(layout, mPosition);
        }

        public void OnOpening(SwipeLayout layout)
        {
            mOnStartOpen?.Invoke(layout, mPosition);
        }

        public void OnOpened(SwipeLayout layout)
        {
            mOnOpen?.Invoke(layout, mPosition);
        }

        /// <summary>
        /// Hand release, closing and offset updates are accepted but reach no callback.
        /// </summary>
        public void OnHandRelease(SwipeLayout layout, Single xvel, Single yvel)
        {
            
        }

        public void OnClosing(SwipeLayout layout)
        {
            
        }

        public void OnUpdate(SwipeLayout layout, Int32 leftOffset, Int32 topOffset)
        {
            
        }

        #endregion
    }
}
