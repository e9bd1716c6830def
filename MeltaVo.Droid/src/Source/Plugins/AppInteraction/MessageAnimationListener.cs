/*
 * Adapts two AnimationAction delegates to Android's animator listener interface: the start action
 * runs when an animation starts and the end action runs when it ends.
 */
using System;
using Android.Animation;
using Animator = Android.Animation.Animator;

namespace MeltaVo.Droid.Source.Plugins.AppInteraction
{
    public class MessageAnimationListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        private readonly AnimationAction animationStartAction;
        private readonly AnimationAction animationEndAction;
        /// <summary>
        /// The JNI constructor leaves both actions null, so every callback then does nothing.
        /// </summary>
        public MessageAnimationListener(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MessageAnimationListener(AnimationAction animationStartAction,
                                        AnimationAction animationEndAction)
        {
            this.animationStartAction = animationStartAction;
            this.animationEndAction = animationEndAction;
        }

        /// <summary>
        /// Cancel and repeat run no action.
        /// </summary>
        public void OnAnimationCancel(Animator animation)
        {
        }

        public void OnAnimationEnd(Animator animation)
        {
            // A null end action is skipped, and a null start action below is skipped the same way.
            if (this.animationEndAction is not null)
            {
                animationEndAction();
            }
        }

        public void OnAnimationRepeat(Animator animation)
        {
        }

        public void OnAnimationStart(Animator animation)
        {
            if (this.animationStartAction is not null)
            {
                animationStartAction();
            }
        }
    }
}
