/*
 * Turns scroll events into header height changes. Scrolling up enlarges the header toward
 * MaximumToolbarHeight, but only above ToolbarEnlargePoint. Scrolling down shrinks it toward
 * MinimalToolbarHeight. Every other direction, including the zero-delta events raised on scroll
 * state changes, is ignored.
 */
using Android.Views;

namespace MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget
{
    public class ScrollBasedHeaderResizer
    {
        private readonly AutoSizingHeaderWidgetView mHeader;

        public ScrollBasedHeaderResizer(AutoSizingHeaderWidgetView headerViewToResize)
        {   
            mHeader = headerViewToResize;
        }

        public virtual void ApplySizeForScrollEvent(ScrollStateEventArgs args)
        {
            switch (args.ScrollDirection)
            {
                case ScrollDirection.Up:
                    if(!mHeader.IsEnlargedToMaximum)
                        EnlargeWithScroll(args);
                    break;
                case ScrollDirection.Down:
                    if (!mHeader.IsDownsizedToMinimum)
                        DownsizeWithScroll(args);
                    break;
                default:
                    break;
            }
        }

        private void DownsizeWithScroll(ScrollStateEventArgs scrollInfo)
        {
            // Example: a measured height of 300 with a minimum of 100 leaves 200 px. A change of
            // 50 then gives the wrapper height minus 50, and a change of 250 clamps to 100.
            var possibleRemainingDistance = mHeader.MeasuredHeight - mHeader.MinimalToolbarHeight;
            var newSize = scrollInfo.YPositionChange > possibleRemainingDistance ? mHeader.MinimalToolbarHeight : ((View)mHeader.Wrapper).LayoutParameters.Height - scrollInfo.YPositionChange;
            mHeader.ScaleToHeight(newSize);
        }

        private void EnlargeWithScroll(ScrollStateEventArgs scrollInfo)
        {
            // Enlarging only starts once the content is scrolled back above the enlarge point.
            if(scrollInfo.NewYPosition >= mHeader.ToolbarEnlargePoint)
                return;

            // Upward changes are negative. Example: free space of 100 (maximum 300, wrapper 200)
            // and a change of -40 gives 200+40=240, while a change of -150 clamps to 300.
            var absolutScrollInfo = scrollInfo.YPositionChange * -1;

            var currentDistanceAsFreeSpace = mHeader.MaximumToolbarHeight - ((View) mHeader.Wrapper).LayoutParameters.Height;
            var newSize = absolutScrollInfo > currentDistanceAsFreeSpace ? mHeader.MaximumToolbarHeight : mHeader.MeasuredHeight - scrollInfo.YPositionChange;
            mHeader.ScaleToHeight(newSize);
        }
    }
}
