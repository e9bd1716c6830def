/*
 * Adapts six delegates to IWheelScrollingListener so the wheel can wire its scrolling handlers
 * inline. Each callback forwards its arguments unchanged to the matching delegate.
 */
using System;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.WheelScrolling
{
    /// <summary>
    /// Scrolling listener that hands each callback to the given action.
    /// </summary>
    public class SimpleWheelScrollListener : IWheelScrollingListener
    {
        private readonly Action<int> _onScroll;
        private readonly Action _onTouch;
        private readonly Action _onTouchUp;
        private readonly Action _onStarted;
        private readonly Action _onFinished;
        private readonly Action _onJustify;

        /// <summary>
        /// Any delegate may be null. Its callback then does nothing, since each call goes through a
        /// null-conditional Invoke.
        /// </summary>
        public SimpleWheelScrollListener(Action<int> onScroll, Action onTouch, Action onTouchUp, Action onStarted, Action onFinished, Action onJustify)
        {
            _onScroll = onScroll;
            _onTouch = onTouch;
            _onTouchUp = onTouchUp;
            _onStarted = onStarted;
            _onFinished = onFinished;
            _onJustify = onJustify;
        }

        /// <summary>
        /// The distance is passed on with the sign the scroller gave it.
        /// </summary>
        public void OnScroll(int distance) => _onScroll?.Invoke(distance);

        public void OnTouch() => _onTouch?.Invoke();

        public void OnTouchUp() => _onTouchUp?.Invoke();

        public void OnStarted() => _onStarted?.Invoke();

        public void OnFinished() => _onFinished?.Invoke();

        public void OnJustify() => _onJustify?.Invoke();
    }
}
