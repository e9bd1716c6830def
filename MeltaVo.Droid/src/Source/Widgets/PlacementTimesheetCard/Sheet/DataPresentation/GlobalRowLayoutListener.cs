/*
 * Runs a single deferred action once a view has been laid out, then unregisters itself so the
 * action never fires again. Each public constructor fills one of two delegate slots together with
 * the views that delegate needs. OnGlobalLayout calls whichever slot is complete and then removes
 * the listener from the view's ViewTreeObserver.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Java.Lang;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation
{
    /// <summary>
    /// Must be registered on the ViewTreeObserver of the same view passed to the constructor,
    /// because removal goes through that view's observer.
    /// </summary>
    public class GlobalRowLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// JNI handle constructor: no view or action is set, so OnGlobalLayout does nothing on this
        /// path.
        /// </summary>
        public GlobalRowLayoutListener(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public GlobalRowLayoutListener(View view, Action<View> globalLayoutAction)
        {
            this.view = view;
            this.firstGlobalLayoutAction = globalLayoutAction;
        }

        public GlobalRowLayoutListener(View view, LinearLayout layout, AppCompatTextView textView, Action<View, LinearLayout, AppCompatTextView> globalLayoutAction)
        {
            this.view = view;
            this.layout = layout;
            this.textView = textView;
            this.secondGlobalLayoutAction = globalLayoutAction;
        }

        public void OnGlobalLayout()
        {
           
            // Each constructor sets only one delegate, so at most one branch applies. If the
            // second form was given a null layout or text view, neither action runs.
            if(this.firstGlobalLayoutAction != null && this.view != null)
            {
                this.firstGlobalLayoutAction.Invoke(this.view);
            }
            else if(this.secondGlobalLayoutAction != null && this.view != null && this.layout != null && this.textView != null)
            {
                this.secondGlobalLayoutAction.Invoke(this.view, this.layout, this.textView);
            }

            // Runs even when no action ran, so the listener is always one-shot. If the action
            // throws, this line is not reached.
            RemoveSelfFromViewTreeObserver();
        }

        private void RemoveSelfFromViewTreeObserver()
        {
            if (this.view == null)
            {
                return;
            }

            view.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }

        private readonly View view;

        private readonly LinearLayout layout;

        private readonly AppCompatTextView textView;

        private System.Action<View> firstGlobalLayoutAction;

        private System.Action<View, LinearLayout, AppCompatTextView> secondGlobalLayoutAction;
    }
}
