/*
 * Immutable-by-convention record of one scroll callback: the deltas, the accumulated positions,
 * the scroll state and the direction.
 */
using System;
using Android.Widget;

namespace MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget
{
    public class ScrollStateEventArgs : EventArgs
    {
        /// <summary>
        /// The change arguments come before the position arguments, and y comes before x for
        /// changes but after it for positions.
        /// </summary>
        public ScrollStateEventArgs(
            int yPositionChange, 
            int xPositionChange, 
            int newXPosition, 
            int newYPosition, 
            ScrollState newState, 
            ScrollDirection direction
            )
        {
            YPositionChange = yPositionChange;
            XPositionChange = xPositionChange;
            NewXPosition = newXPosition;
            NewYPosition = newYPosition;
            NewScrollState = newState;
            ScrollDirection = direction;
        }

        public int NewXPosition { get; set; }
        public int NewYPosition { get; set; }
        public int YPositionChange { get; set; }
        public int XPositionChange { get; set; }
        public ScrollState NewScrollState { get; set; }
        public ScrollDirection ScrollDirection { get; set; }

        /// <summary>
        /// A None direction makes both of these false.
        /// </summary>
        public bool IsVerticalScroll => ScrollDirection == ScrollDirection.Up || ScrollDirection == ScrollDirection.Down;
        public bool IsHorizontalScroll => ScrollDirection == ScrollDirection.Left || ScrollDirection == ScrollDirection.Right;
    }
}
