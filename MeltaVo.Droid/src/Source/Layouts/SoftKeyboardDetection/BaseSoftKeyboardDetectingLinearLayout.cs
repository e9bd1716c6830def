/*
 * Base for LinearLayouts that detect the soft keyboard. Subclasses decide when it appears or
 * disappears and call HandleSoftKeyboardShown or HandleSoftKeyboardHidden. Each of these notifies
 * registered listeners in the order they were added, then raises the matching event.
 * HeaderViewHeight, 75 unless changed, is available to subclasses as a size threshold.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection.EventInfo;

namespace MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection
{
    public abstract class BaseSoftKeyboardDetectingLinearLayout : LinearLayout
    {
        /// <summary>
        /// Initial HeaderViewHeight in all three context constructors.
        /// </summary>
        protected const int DefaultAppHeaderHeight = 75;

        private List<IOnSoftKeyboardListener> mSoftKeyboardListeners;

        /// <summary>
        /// The runtime-handle constructor leaves the listener list unset and HeaderViewHeight at 0.
        /// </summary>
        protected BaseSoftKeyboardDetectingLinearLayout(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseSoftKeyboardDetectingLinearLayout(Context context) : base(context)
        {
            mSoftKeyboardListeners = new List<IOnSoftKeyboardListener>();

            HeaderViewHeight = DefaultAppHeaderHeight;
        }

        protected BaseSoftKeyboardDetectingLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            mSoftKeyboardListeners = new List<IOnSoftKeyboardListener>();

            HeaderViewHeight = DefaultAppHeaderHeight;
        }

        protected BaseSoftKeyboardDetectingLinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            mSoftKeyboardListeners = new List<IOnSoftKeyboardListener>();

            HeaderViewHeight = DefaultAppHeaderHeight;
        }

        /// <summary>
        /// A listener must not add or remove listeners from inside its callback, because the list
        /// is being enumerated and List&lt;T&gt; throws when it changes.
        /// </summary>
        protected void HandleSoftKeyboardShown(int newHeight)
        {
            foreach (var listener in mSoftKeyboardListeners)
            {
                listener.OnKeyboardShown(newHeight);
            }

            RaiseSoftKeyboardShown(newHeight);
        }

        protected void HandleSoftKeyboardHidden()
        {
            foreach (var listener in mSoftKeyboardListeners)
            {
                listener.OnKeyboardHidden();
            }

            RaiseSoftKeyboardHidden();
        }

        protected int HeaderViewHeight { get; set; }

        protected List<IOnSoftKeyboardListener> SoftKeyboardListeners => mSoftKeyboardListeners;

        /// <summary>
        /// Duplicates are kept and each entry is notified separately.
        /// </summary>
        public void AddSoftKeyboardListener(IOnSoftKeyboardListener listener)
        {
            mSoftKeyboardListeners.Add(listener);
        }

        /// <summary>
        /// Removes only the first matching entry.
        /// </summary>
        public void RemoveSoftKeyboardListener(IOnSoftKeyboardListener listener)
        {
            if (mSoftKeyboardListeners.Contains(listener))
            {
                mSoftKeyboardListeners.Remove(listener);
            }
        }

        public void RemoveAllSoftKeyboardListeners()
        {
            mSoftKeyboardListeners.Clear();
        }

        protected void RaiseSoftKeyboardShown(int height)
        {
            OnSoftKeyboardShown?.Invoke(this, new SoftKeyboardShownEventArgs(height));
        }

        public event EventHandler<SoftKeyboardShownEventArgs> OnSoftKeyboardShown;

        protected void RaiseSoftKeyboardHidden()
        {
            OnSoftKeyboardHidden?.Invoke(this, new EventArgs());
        }

        public event EventHandler OnSoftKeyboardHidden;
    }
}
