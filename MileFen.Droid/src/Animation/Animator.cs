/*
 * Declares the animatable view properties and an Animator that drives them with ValueAnimator.
 * Both DoAnimation overloads go through Start, which builds the animator and hooks its update,
 * cancel and end handlers. Start then adds the animator to a shared list and starts it, and the
 * end handler removes it again. StopAllAnimations cancels whatever is still in that list.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Views;

namespace MileFen.Droid.Source.Animation
{
    /// <summary>
    /// GetValue and SetValue fall back to Alpha for Alpha, Fade and FadeOut, and TranslationXFloat
    /// behaves exactly like TranslationX.
    /// </summary>
    public enum AnimationType
    {
        Alpha,
        Fade,
        FadeOut,
        TranslationX,
        TranslationXFloat,
        TranslationY,
        ScaleX,
        ScaleY
    }

    /// <summary>
    /// Runs simple property animations on views and keeps them so they can all be stopped at
    /// once. A stopped animation does not run its completion action.
    /// </summary>
    public class Animator
    {
        /// <summary>
        /// Holds the animators that have been started and have not yet ended; each removes itself
        /// in its AnimationEnd handler.
        /// </summary>
        private readonly List<ValueAnimator> _running = new();

        /// <summary>
        /// Animates from the given start value to the end value.
        /// </summary>
        public void DoAnimation(View view, AnimationType type, float from, float to, long duration, long delay, Action onComplete)
        {
            // This overload passes no cancel callback, so a cancelled animation reports nothing to
            // the caller.
            Start(view, type, from, to, duration, delay, onComplete, null);
        }

        /// <summary>
        /// Animates from the view's current value to the end value.
        /// </summary>
        public void DoAnimation(View view, AnimationType type, float to, long duration, long delay, Action onComplete = null, Action onCancel = null)
        {
            if (view == null) return;
            // The start value is read from the view now, so a second call continues from wherever
            // an earlier animation left the property.
            Start(view, type, GetValue(view, type), to, duration, delay, onComplete, onCancel);
        }

        public void StopAllAnimations()
        {
            // Copying and clearing come first because Cancel raises AnimationEnd, whose handler
            // removes from _running; removing while a foreach walks the list would throw.
            var running = _running.ToArray();
            _running.Clear();
            foreach (var animator in running)
            {
                animator.Cancel();
            }
        }

        private void Start(View view, AnimationType type, float from, float to, long duration, long delay, Action onComplete, Action onCancel)
        {
            if (view == null) return;
            // A FadeOut whose start equals its end starts from the current alpha instead; for
            // example, from 0 to 0 fades from the view's alpha of 0.8 down to 0.
            if (type == AnimationType.FadeOut && from.Equals(to))
            {
                from = view.Alpha;
            }

            var animator = ValueAnimator.OfFloat(from, to);
            // Negative durations and delays are clamped to 0, so the animation finishes at once.
            animator.SetDuration(Math.Max(0, duration));
            animator.StartDelay = Math.Max(0, delay);
            // AnimatedFraction already includes the interpolator; for example, animating from 1 to
            // 0 at fraction 0.25 sets 1 + (0 - 1) * 0.25 = 0.75.
            animator.Update += (s, e) => SetValue(view, type, from + (to - from) * e.Animation.AnimatedFraction);
            // Each animator captures its own flag, so the end handler can tell a cancel from a
            // normal finish.
            var cancelled = false;
            animator.AnimationCancel += (s, e) =>
            {
                cancelled = true;
                onCancel?.Invoke();
            };
            animator.AnimationEnd += (s, e) =>
            {
                // The animator leaves the list on both normal and cancelled ends.
                _running.Remove(animator);
                if (!cancelled)
                {
                    // Snaps to the exact end value, because the last update is not guaranteed to
                    // land exactly on it.
                    SetValue(view, type, to);
                    onComplete?.Invoke();
                }
            };
            _running.Add(animator);
            animator.Start();
        }

        private static float GetValue(View view, AnimationType type)
        {
            switch (type)
            {
                case AnimationType.TranslationX:
                case AnimationType.TranslationXFloat:
                    return view.TranslationX;
                case AnimationType.TranslationY:
                    return view.TranslationY;
                case AnimationType.ScaleX:
                    return view.ScaleX;
                case AnimationType.ScaleY:
                    return view.ScaleY;
                default:
                    return view.Alpha;
            }
        }

        private static void SetValue(View view, AnimationType type, float value)
        {
            switch (type)
            {
                case AnimationType.TranslationX:
                case AnimationType.TranslationXFloat:
                    view.TranslationX = value;
                    break;
                case AnimationType.TranslationY:
                    view.TranslationY = value;
                    break;
                case AnimationType.ScaleX:
                    view.ScaleX = value;
                    break;
                case AnimationType.ScaleY:
                    view.ScaleY = value;
                    break;
                default:
                    view.Alpha = value;
                    break;
            }
        }
    }
}
