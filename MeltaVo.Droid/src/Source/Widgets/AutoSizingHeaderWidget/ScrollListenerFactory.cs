/*
 * Attaches and detaches the scroll listener that feeds the auto-sizing header. Only a RecyclerView
 * is handled; any other view type throws UnSupportedScrollerViewException.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget.ScrollListeners;

namespace MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget
{
    public static class ScrollListenerFactory
    {
        /// <summary>
        /// The listener is returned through the out parameter so the caller can subscribe to its
        /// Scrolled event; it is added alongside any existing listeners.
        /// </summary>
        public static void ConnectScrollPublishingScrollListener(View scrollableView, out IScrollPublishingScrollListener scrollListener)
        {
            var recyclerView = scrollableView as RecyclerView;

            if (recyclerView != null)
            {
                scrollListener = new RecyclerViewScrollListener();
                recyclerView.AddOnScrollListener((RecyclerView.OnScrollListener)scrollListener);
            }
            else
            {
                throw new UnSupportedScrollerViewException("The view of type " + scrollableView.GetType().Name +
                                                           " is not supported by the autosizingheaderwidget, supported are: ListView, RecyclerView and ScrollView");
            }
        }

        public static void ReleaseScrollPublisingScrollListeners(View scrollableView)
        {
            var recyclerView = scrollableView as RecyclerView;

            if (recyclerView != null)
            {
                // Clears every scroll listener on the RecyclerView, including ones not added by
                // this factory.
                recyclerView.ClearOnScrollListeners();
            }
            else
            {
                throw new UnSupportedScrollerViewException("The view of type " + scrollableView.GetType().Name +
                                                           " is not supported by the autosizingheaderwidget, supported are: ListView, RecyclerView and ScrollView");
            }
        }
    }
}
