using System;
using Android.Views;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Listeners.Measurement
{
    /// <summary>
    /// Can also inspect the view bounds for the first layout round
    /// </summary>
    public class OnceExecutingLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// The listener both watches this view's tree observer and removes itself from it.
        /// </summary>
        private readonly View view;
        private Action<View> initialGlobalLayoutAction;

        // Called by the Android SDK if this Java Object is raised in JNI code (a handle pointer was created)
        public OnceExecutingLayoutListener(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {            
        }

        public OnceExecutingLayoutListener(View view, Action<View> initialLayoutAction)
        {
            this.view = view;
            initialGlobalLayoutAction = initialLayoutAction;
        }

        /// <summary>
        /// The action runs before the listener removes itself, so it fires on only one layout pass.
        /// If the view is null, the action never runs and the listener cannot be removed.
        /// </summary>
        void ViewTreeObserver.IOnGlobalLayoutListener.OnGlobalLayout()
        {
            // Perform action
            if (initialGlobalLayoutAction != null && view != null)
                initialGlobalLayoutAction.Invoke(view);

            // Remove self from viewtree observer
            RemoveSelfFromViewTreeObserver();
        }

        private void RemoveSelfFromViewTreeObserver()
        {
            if (view == null)
                return;

            // This is the only place the listener is removed. Without it, the action would run on
            // every later layout pass.
            view.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }
    }
}
