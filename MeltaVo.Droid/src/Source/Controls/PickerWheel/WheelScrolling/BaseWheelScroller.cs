/*
 * Turns a touch gesture into listener callbacks: Down records the anchor position and calls
 * OnTouch, each Move reports the whole-pixel change since the anchor through OnScroll, and Up or
 * Cancel calls OnTouchUp and then justifies. The _isScrollingPerformed flag pairs the callbacks,
 * so OnStarted fires once before the first scroll of a gesture and OnFinished once after it. A tap
 * with no move gets OnJustify but neither of those. Subclasses only choose the axis.
 */
using Android.Content;
using Android.Views;
using Android.Views.Animations;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.WheelScrolling
{
    /// <summary>
    /// Turns touch moves and programmatic scrolls into scroll distances for the wheel. A scroll is
    /// applied at once (no animation frames): started, scrolled, justified, finished.
    /// </summary>
    public abstract class BaseWheelScroller
    {
        private readonly IWheelScrollingListener _listener;
        private bool _isScrollingPerformed;
        private float _lastTouchedPosition;

        protected BaseWheelScroller(Context context, IWheelScrollingListener listener)
        {
            Context = context;
            _listener = listener;
        }

        protected Context Context { get; }

        public IInterpolator Interpolator { get; private set; }

        protected abstract float GetMotionEventPosition(MotionEvent motionEvent);

        public void SetInterpolator(IInterpolator interpolator)
        {
            Interpolator = interpolator;
        }

        /// <summary>
        /// Sends the distance with its sign flipped, so a positive distance moves the wheel the way
        /// a negative finger move would. A zero distance still produces OnStarted, OnJustify and
        /// OnFinished, in that order.
        /// </summary>
        public void Scroll(int distance, int time)
        {
            StartScrolling();
            if (distance != 0)
            {
                _listener.OnScroll(-distance);
            }
            Justify();
        }

        public void StopScrolling()
        {
        }

        public bool OnTouchEvent(MotionEvent motionEvent)
        {
            switch (motionEvent.Action)
            {
                case MotionEventActions.Down:
                    _lastTouchedPosition = GetMotionEventPosition(motionEvent);
                    StopScrolling();
                    _listener.OnTouch();
                    break;
                case MotionEventActions.Move:
                    // The cast truncates toward zero, so a move of 0.7 pixels gives 0 and leaves
                    // the anchor in place; small moves then add up until they reach a whole pixel.
                    int distance = (int)(GetMotionEventPosition(motionEvent) - _lastTouchedPosition);
                    if (distance != 0)
                    {
                        StartScrolling();
                        _listener.OnScroll(distance);
                        _lastTouchedPosition = GetMotionEventPosition(motionEvent);
                    }
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    _listener.OnTouchUp();
                    Justify();
                    break;
            }
            // Returning true for every action keeps this view receiving the rest of the gesture.
            return true;
        }

        private void StartScrolling()
        {
            if (!_isScrollingPerformed)
            {
                _isScrollingPerformed = true;
                _listener.OnStarted();
            }
        }

        private void Justify()
        {
            _listener.OnJustify();
            if (_isScrollingPerformed)
            {
                _isScrollingPerformed = false;
                _listener.OnFinished();
            }
        }
    }
}
