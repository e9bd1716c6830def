/*
 * Shrinks a view's height with a ValueAnimator that writes each animated value into the view's
 * layout parameters, from the original height down to the collapsed one. Set Duration before
 * calling Execute. The animator's start and end are passed out as this object's own events.
 */
using System;
using Android.Animation;
using Android.Views;

namespace MeltaVo.Droid.Source.Layouts.LinearDropdown.Exceptions
{
    /// <summary>
    /// Animates the height of a view from the original height to the collapsed height.
    /// </summary>
    public class CollapseAnimation
    {
        private readonly View _view;
        private readonly int _fromHeight;
        private readonly int _toHeight;

        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;

        public CollapseAnimation(View view, int collapsedHeight, int originalHeight)
        {
            _view = view;
            _fromHeight = originalHeight;
            _toHeight = collapsedHeight;
        }

        public long Duration { get; set; }

        public void Execute()
        {
            var animator = ValueAnimator.OfInt(_fromHeight, _toHeight);
            animator.SetDuration(Duration);
            animator.Update += (sender, e) => SetHeight((int)animator.AnimatedValue);
            animator.AnimationStart += (sender, e) => AnimationStart?.Invoke(this, EventArgs.Empty);
            animator.AnimationEnd += (sender, e) =>
            {
                // Writes the exact target height once more at the end, so the view rests at the
                // collapsed height whatever the last frame gave.
                SetHeight(_toHeight);
                AnimationEnd?.Invoke(this, EventArgs.Empty);
            };
            animator.Start();
        }

        private void SetHeight(int height)
        {
            var layoutParameters = _view.LayoutParameters;
            if (layoutParameters == null) return;
            layoutParameters.Height = height;
            // Assigning the parameters back makes the view lay out again with the new height.
            _view.LayoutParameters = layoutParameters;
        }
    }
}
