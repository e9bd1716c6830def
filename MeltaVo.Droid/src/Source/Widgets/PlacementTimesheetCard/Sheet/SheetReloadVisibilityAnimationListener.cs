/*
 * Listens to an animator and, when an animation ends, removes itself from the animator it was
 * built with and then runs the supplied callback. Start, repeat and cancel events do nothing.
 */
using System;
using Android.Animation;
using Java.Interop;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet
{
    public class SheetReloadVisibilityAnimationListener: Java.Lang.Object, Android.Animation.Animator.IAnimatorListener
    {
        private ObjectAnimator animator;
        private Action finishAction;

        /// <summary>
        /// The Android runtime uses this constructor to wrap an existing Java-side instance. It
        /// sets neither field, so OnAnimationEnd on such an instance neither detaches nor calls
        /// back.
        /// </summary>
        public SheetReloadVisibilityAnimationListener(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SheetReloadVisibilityAnimationListener(ObjectAnimator animator, Action onFinish)
        {
            this.animator = animator;
            this.finishAction = onFinish;
        }

        /// <summary>
        /// Android follows a cancel with an end event, so the finish action still runs when the
        /// animation is cancelled.
        /// </summary>
        void Animator.IAnimatorListener.OnAnimationCancel(Animator animation)
        {
        }

        void Animator.IAnimatorListener.OnAnimationEnd(Animator animation)
        {
            if (animator != null)
            {
                // Detaching here means a later run of the same animator won't run the callback
                // again unless the listener is added back.
                animator.RemoveListener(this);
            }

            if (finishAction != null)
            {
                finishAction();
            }
        }

        void Animator.IAnimatorListener.OnAnimationRepeat(Animator animation)
        {
        }

        void Animator.IAnimatorListener.OnAnimationStart(Animator animation)
        {
        }
    }
}
