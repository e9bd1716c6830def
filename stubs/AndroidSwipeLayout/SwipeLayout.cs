// Stands in for AndroidSwipeLayout (SwipeLayout and its listener interfaces): a FrameLayout whose rows a finger would
// swipe open; there is no touch here, so it stays closed.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidSwipeLayout
{
    public class SwipeLayout : FrameLayout
    {
        public SwipeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public interface ISwipeListener : IJavaObject
        {
            void OnOpening(SwipeLayout layout);
            void OnOpened(SwipeLayout layout);
            void OnClosing(SwipeLayout layout);
            void OnClosed(SwipeLayout layout);
            void OnUpdate(SwipeLayout layout, int leftOffset, int topOffset);
            void OnHandRelease(SwipeLayout layout, float xvel, float yvel);
        }

        public interface IOnLayout : IJavaObject
        {
            void OnLayout(SwipeLayout layout);
        }
    }
}
