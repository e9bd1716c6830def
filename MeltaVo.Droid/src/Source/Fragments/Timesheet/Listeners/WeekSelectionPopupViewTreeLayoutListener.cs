/*
 * Global layout listener that, after each layout pass, asks an IPopupMover to move the popup view
 * below the decor and unregisters itself once the mover returns true. Until then it retries on
 * every layout pass. With the JNI constructor both fields stay null, so the listener then does
 * nothing.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

namespace MeltaVo.Droid.Source.Fragments.Timesheet.Listeners {
    public class WeekSelectionPopupViewTreeLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener {
        // This class is used to move the popup up to be fully visible after layouting

        private readonly View popView;
        private readonly IPopupMover mover;

        public WeekSelectionPopupViewTreeLayoutListener(IntPtr javaReference, JniHandleOwnership transfer)
          : base(javaReference, transfer) {
        }

        public WeekSelectionPopupViewTreeLayoutListener(View popView, IPopupMover mover) {
            this.popView = popView;
            this.mover = mover;
        }

        void ViewTreeObserver.IOnGlobalLayoutListener.OnGlobalLayout() {
            if (mover != null && popView != null) {
                // A false result keeps the listener registered so the move is tried again on the
                // next layout pass.
                if (mover.MoveBelowDecor(popView)) {
                    RemoveSelfFromViewTreeObserver();
                }
            }
        }

        private void RemoveSelfFromViewTreeObserver() {
            // Removal goes through the popup view's own ViewTreeObserver and is skipped when the
            // view is null.
            popView?.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }
    }
}
