/*
 * Extension and helper methods that animate a View's alpha, scale or translation, or shake it
 * horizontally, using ObjectAnimator. All of them go through StartAnimation, which attaches a
 * listener carrying the finish callback, applies the duration and delay, and starts the animator.
 * Methods that animate both scale axes start two animators and give the callback only to the Y
 * animator, so it runs once. The pulse is separate: it plays a view animation loaded from
 * resources. Shake distances are cached in static fields after the first call.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using System;
using static Android.Animation.Animator;
using static Android.Graphics.Bitmap;
using Android.Animation;
using Java.Lang;

namespace MeltaVo.Droid.Source.Utilities
{
    public static class AnimationUtilities
    {
        // Adding extra effects: OvershootInterpolator, AccelerateDecelerateInterpolator, BounceInterpolator, AnticipateInterpolator

        private const long standardDuration = 300;
        /// <summary>
        /// Default timing is 300 ms with no start delay.
        /// </summary>
        private const long standardDelay = 0;

        /// <summary>
        /// -1 marks the shake distances as not yet converted from dp to pixels.
        /// </summary>
        static int mLargeShakeDistance = -1;
        static int mShortShakeDistance = -1;

        // ------------------------------------------------------------ ALPHA

        public static void DoAppearAlphaAnimation(this View view, AnimationAction onAnimationFinished = null, long duration = AnimationUtilities.standardDuration, long delay = AnimationUtilities.standardDelay)
        {
            // A target alpha of 1 makes the view fully opaque.
            DoAlphaAnimation(view, onAnimationFinished, duration, delay, 1f);
        }

        public static void DoAlphaAnimation(this View view, float alpha, AnimationAction onAnimationFinished = null, long duration = AnimationUtilities.standardDuration, long delay = AnimationUtilities.standardDelay)
        {
            DoAlphaAnimation(view, onAnimationFinished, duration, delay, alpha);
        }

        public static void DoDisappearAlphaAnimation(this View view, AnimationAction onAnimationFinished = null, long duration = AnimationUtilities.standardDuration, long delay = AnimationUtilities.standardDelay)
        {
            DoAlphaAnimation(view, onAnimationFinished, duration, delay, 0);
        }

        private static void DoAlphaAnimation(View view, AnimationAction onAnimationFinished, long duration, long delay, float alpha)
        {
            // With a single target value the animator starts from the view's current alpha, so
            // calling this mid-fade continues from wherever the fade is.
            ObjectAnimator objectAnimator = ObjectAnimator.OfFloat(view, "alpha", new float[] { alpha });

            StartAnimation(objectAnimator, onAnimationFinished, duration, delay);
        }

        // ------------------------------------------------------------ ANIMATION SCALING IN

        public static void DoAppearAnimation(this View view, bool withOvershoot, AnimationAction onAnimationFinished = null, long duration = AnimationUtilities.standardDuration, long delay = AnimationUtilities.standardDelay)
        {
            // Both axes return to a scale of 1, the view's normal size, from whatever scale they
            // currently have.
            ObjectAnimator objectAnimatorX = ObjectAnimator.OfFloat(view, "scaleX", new float[] { 1 });
            ObjectAnimator objectAnimatorY = ObjectAnimator.OfFloat(view, "scaleY", new float[] { 1 });

            if (withOvershoot)
            {
                objectAnimatorX.SetInterpolator(new OvershootInterpolator());
                objectAnimatorY.SetInterpolator(new OvershootInterpolator());
            }

            // Passing null here leaves the X animator without a callback, so onAnimationFinished
            // runs only once, when Y ends.
            StartAnimation(objectAnimatorX, null, duration, delay);
            StartAnimation(objectAnimatorY, onAnimationFinished, duration, delay);
        }

        // ------------------------------------------------------------ ANIMATION SCALING OUT

        public static void DoDisappearAnimation(this View view, bool withAnticipating, AnimationAction onAnimationFinished = null, long duration = AnimationUtilities.standardDuration, long delay = AnimationUtilities.standardDelay)
        {
            // Both axes shrink to 0. With anticipation the view briefly grows before it shrinks.
            ObjectAnimator objectAnimatorX = ObjectAnimator.OfFloat(view, "scaleX", new float[] { 0 });
            ObjectAnimator objectAnimatorY = ObjectAnimator.OfFloat(view, "scaleY", new float[] { 0 });

            if (withAnticipating)
            {
                objectAnimatorX.SetInterpolator(new AnticipateInterpolator());
                objectAnimatorY.SetInterpolator(new AnticipateInterpolator());
            }

            StartAnimation(objectAnimatorX, null, duration, delay);
            StartAnimation(objectAnimatorY, onAnimationFinished, duration, delay);
        }

        // ------------------------------------------------------------ TRANSLATION

        public static void DoTranslationAnimation(this View view, Translation translationType, float position, bool withBounce = false, AnimationAction onAnimationFinished = null, long duration = AnimationUtilities.standardDuration, long delay = AnimationUtilities.standardDelay)
        {
            string objectAnimatorProperty = string.Empty;

            // Only Horizontal and Vertical select a property name.
            switch (translationType)
            {
                case Translation.Horizontal:
                    objectAnimatorProperty = "translationX";
                    break;
                case Translation.Vertical:
                    objectAnimatorProperty = "translationY";
                    break;
            }

            // position is a translation offset measured from the view's layout position, not a
            // delta from its current offset.
            ObjectAnimator objectAnimator = ObjectAnimator.OfFloat(view, objectAnimatorProperty, position);

            if (withBounce)
            {
                objectAnimator.SetInterpolator(new BounceInterpolator());
            }

            StartAnimation(objectAnimator, onAnimationFinished, duration, delay);
        }

        // ------------------------------------------------------------ SCALING

        public static void DoScalingAnimation(View view, float[] values, AnimationAction onAnimationFinished = null, long duration = AnimationUtilities.standardDuration, long delay = AnimationUtilities.standardDelay)
        {
            // Every entry in values is a keyframe applied to both axes. For example, {1, 1.2f, 1}
            // grows the view by 20% and brings it back.
            ObjectAnimator objectAnimatorX = ObjectAnimator.OfFloat(view, "scaleX", values);
            ObjectAnimator objectAnimatorY = ObjectAnimator.OfFloat(view, "scaleY", values);

            StartAnimation(objectAnimatorX, null, duration, delay);
            StartAnimation(objectAnimatorY, onAnimationFinished, duration, delay);
        }

        // ------------------------------------------------------------ SHAKE

        public static void DoShakeAnimation(View view, AnimationAction onAnimationFinished = null, long duration = AnimationUtilities.standardDuration, long delay = AnimationUtilities.standardDelay)
        {
            // The dp distances are converted once, using the first view's display metrics, and
            // reused for every later shake.
            if (mLargeShakeDistance == -1)
            {
                // 20 dp and 10 dp become 40 and 20 pixels at density 2.0.
                mLargeShakeDistance = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, view.Resources.DisplayMetrics);
                mShortShakeDistance = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, view.Resources.DisplayMetrics);
            }

            float viewStartX = 0.0f;

            // The keyframes swing left and right by the large distance, then by the short one, and
            // end at 0. At density 2.0 they are -40, 40, -20, 20, 0, so the view ends at zero
            // translation even if it was offset before.
            ObjectAnimator objectAnimator = ObjectAnimator.OfFloat(view, "translationX", viewStartX - mLargeShakeDistance, viewStartX + mLargeShakeDistance, viewStartX - mShortShakeDistance, viewStartX + mShortShakeDistance, viewStartX);
            
            objectAnimator.SetInterpolator(new AccelerateDecelerateInterpolator());

            StartAnimation(objectAnimator, onAnimationFinished, duration, delay);
        }

        // ------------------------------------------------------------ PULSE

        public static void PulseAnimation(View view, Android.Content.Context context, long duration = AnimationUtilities.standardDuration, bool shouldRepeat = false, RepeatMode repeatMode = RepeatMode.Reverse)
        {
            if (view == null)
            {
                return;
            }

            // This is a view-based Animation rather than an ObjectAnimator, so no completion
            // callback is wired and the view's properties stay unchanged after it ends.
            Animation animation = AnimationUtils.LoadAnimation(context, Resource.Animation.PulseAnimation);

            if (shouldRepeat)
            {
                // A RepeatCount of -1 repeats without end. In that case the duration argument is
                // not applied, and the resource's own duration is used.
                animation.RepeatCount = -1;
            }
            else
            {
                animation.Duration = duration;
            }

            // RepeatMode only matters when the animation repeats; Reverse plays every other cycle
            // backwards.
            animation.RepeatMode = repeatMode;
            view.StartAnimation(animation);
        }

        // ------------------------------------------------------------ STANDARD

        private static void StartAnimation(ObjectAnimator animator, AnimationAction onAnimationFinished, long duration, long delay)
        {
            // A new listener is added on each call, so each animator carries exactly the callback
            // given for it, which may be null.
            var listener = new Plugins.AppInteraction.MessageAnimationListener(null, onAnimationFinished);

            animator.AddListener(listener);
            animator.SetDuration(duration);
            animator.StartDelay = delay;

            animator.Start();
        }
    }
}
