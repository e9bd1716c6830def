using System;

namespace MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget
{
    /// <summary>
    /// Scroll listener of a scrollable view that publishes its scrolls to the auto sizing header.
    /// </summary>
    public interface IScrollPublishingScrollListener
    {
        event EventHandler<ScrollStateEventArgs> Scrolled;

        /// <summary>Call when the scrolled content changes, so its next callback is not taken as a jump.</summary>
        void ScrollPortChanged();
    }
}
