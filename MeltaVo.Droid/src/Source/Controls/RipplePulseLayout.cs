/*
 * Draws a pulsing circle behind other content. The layout hosts one private child view that paints
 * a single circle with a shared Paint, and an AnimatorSet swings that circle's radius between a
 * start and an end radius without end. Init reads the styled attributes and then builds the paint,
 * the child view and the animators in that order, because the child view takes the paint and the
 * animators target the child view. AdjustToUnderlay resizes and moves the layout around a given
 * circle, derives new radii and rebuilds all three pieces, resuming the pulse if it was running.
 * _isAnimating makes repeated Start or Stop calls no-ops.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using Android.Util;
using Android.Views;
using Android.Animation;
using Android.Views.Animations;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Pulse layout contains the logic for the ripple wrap animation.
    /// </summary>
    public class RipplePulseLayout : RelativeLayout
    {
        public const int DefaultDuration = 1000;
        public const string RippleTypeFill = "0";
        public const string RippleTypeStroke = "1";

        private Paint _paint;
        private AnimatorSet _animatorSet;
        private RippleView _rippleView;
        private Color _color;
        private string _rippleType;
        private bool _isAnimating;
        private float _strokeWidth;
        private float _startRadius;
        private float _endRadius;
        private int _duration;

        public RipplePulseLayout(Context context, IAttributeSet attrs): base(context, attrs)
        {
            Init(context, attrs);
        }

        public RipplePulseLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public RipplePulseLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet attrs)
        {
            // In the layout editor nothing is built, so the paint, child view and animator set
            // stay unset.
            if (IsInEditMode)
                return;

            var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.RipplePulseLayout);

            _color = typedArray.GetColor(Resource.Styleable.RipplePulseLayout_rpl_color, AndroidX.Core.Content.ContextCompat.GetColor(context, Android.Resource.Color.White));
            // The radius defaults read MeasuredWidth during construction, before this layout has
            // been measured.
            _startRadius = typedArray.GetDimension(Resource.Styleable.RipplePulseLayout_rpl_startRadius, MeasuredWidth);
            _endRadius = typedArray.GetDimension(Resource.Styleable.RipplePulseLayout_rpl_endRadius, MeasuredWidth * 2);
            _strokeWidth = typedArray.GetDimension(Resource.Styleable.RipplePulseLayout_rpl_strokeWidth, 4f);
            _duration = typedArray.GetInteger(Resource.Styleable.RipplePulseLayout_rpl_duration, DefaultDuration);
            _rippleType = typedArray.GetString(Resource.Styleable.RipplePulseLayout_rpl_type);

            // A missing or empty rpl_type falls back to the fill style.
            if (TextUtils.IsEmpty(_rippleType))
                _rippleType = RippleTypeFill;

            InitializePaint(_color, _rippleType, _strokeWidth);
            InitializeRippleView(_endRadius, _startRadius, _strokeWidth);
            InitializeAnimators(_startRadius, _endRadius, _duration);
        }
        /// <summary>
        /// The pulse wrap dynamically changes size based on the incoming circle (the underlay)
        /// </summary>
        /// <param name="xPositionUnderlay"></param>
        /// <param name="yPositionUnderlay"></param>
        /// <param name="radiusUnderlay"></param>
        public void AdjustToUnderlay(float xPositionUnderlay, float yPositionUnderlay, int radiusUnderlay)
        {
            // based on the underlay (radius * 2 is diameter.  * 3 is maximum size for the animation)
            var width = radiusUnderlay * 2 * 3;
            // The box is three diameters wide. For a radius of 20 it is 120 by 120 and is shifted
            // 40 (one diameter) left and up. A circle whose bounding box starts at the given x and
            // y therefore sits in the middle third.
            var height = radiusUnderlay * 2 * 3;

            LayoutParameters.Width = width;
            LayoutParameters.Height = height;

            SetX(xPositionUnderlay - (width / 3));
            SetY(yPositionUnderlay - (height / 3));

            // Example: a radius of 20 px on a density of 2 gives 3 dp = 6 px and 8 dp = 16 px, so
            // the pulse swings between 26 and 36.
            _startRadius = radiusUnderlay + GetDip(3);
            _endRadius = radiusUnderlay + GetDip(8);

            // StopRippleAnimation clears _isAnimating, so the running state is kept first to
            // restart afterwards.
            var wasAnimating = _isAnimating;
            StopRippleAnimation();

            // All three pieces are rebuilt because InitializeRippleView replaces the child view,
            // and the old animators still target the removed one.
            InitializePaint(_color, _rippleType, _strokeWidth);
            InitializeRippleView(_endRadius, _startRadius, _strokeWidth);
            InitializeAnimators(_startRadius, _endRadius, _duration);

            if (wasAnimating)
                StartRippleAnimation();
        }

        private void InitializePaint(Color color, string rippleType, float strokeWidth)
        {
            _paint = new Paint
            {
                Color = color,
                AntiAlias = true
            };

            // Only the value "1" gives an outline; any other string paints a filled circle with
            // stroke width 0.
            if (rippleType.Equals(RippleTypeStroke))
            {
                //stroke Only
                _paint.SetStyle(Paint.Style.Stroke);
                _paint.StrokeWidth = strokeWidth;
            }
            else
            {
                //fill and stroke
                _paint.SetStyle(Paint.Style.Fill);
                _paint.StrokeWidth = 0;
            }
        }

        private void InitializeRippleView(float endRadius, float startRadius, float strokeWidth)
        {
            // Removes the previous child so a rebuild does not stack circles.
            if (_rippleView != null)
                RemoveView(_rippleView);

            _rippleView = new RippleView(Context, _paint, startRadius);

            // The child is sized so that the largest circle plus its stroke fits. For example,
            // endRadius 36 and stroke 4 give 80 by 80; the sum is truncated to int before
            // doubling.
            var layoutParams = new LayoutParams(2 * ((int)(endRadius + strokeWidth)), 2 * ((int)(endRadius + strokeWidth)));
            layoutParams.AddRule(LayoutRules.CenterInParent);

            AddView(_rippleView, layoutParams);
            
            // Stays hidden until StartRippleAnimation shows it.
            _rippleView.Visibility = ViewStates.Invisible;
        }

        private void InitializeAnimators(float startRadius, float endRadius, int duration)
        {
            _animatorSet = new AnimatorSet();

            // The property name "radius" is resolved to the setRadius method that RippleView
            // exports to Java.
            var radiusAnimator = ObjectAnimator.OfFloat(_rippleView, "radius", startRadius, endRadius);
            radiusAnimator.RepeatCount = ValueAnimator.Infinite;
            // Reverse repeat makes the circle grow and then shrink, with each leg lasting the set
            // duration.
            radiusAnimator.RepeatMode = ValueAnimatorRepeatMode.Reverse;

            // Both ends are 0.3, so the circle stays at 30% opacity while the set runs.
            var alphaAnimator = ObjectAnimator.OfFloat(_rippleView, "alpha", 0.3f, 0.3f);
            alphaAnimator.RepeatCount = ValueAnimator.Infinite;

            // Duration and interpolator set on the AnimatorSet apply to both child animators.
            _animatorSet.SetDuration(duration);
            _animatorSet.SetInterpolator(new AccelerateDecelerateInterpolator());
            _animatorSet.PlayTogether(radiusAnimator, alphaAnimator);
        }

        /// <summary>
        /// Starts the ripple animation
        /// </summary>
        public void StartRippleAnimation()
        {
            if (_isAnimating)
                return;

            _rippleView.Visibility = ViewStates.Visible;
            _animatorSet.Start();
            _isAnimating = true;
        }
        

        /// <summary>
        /// Stops the ripple animation
        /// </summary>
        public void StopRippleAnimation()
        {
            if (!_isAnimating)
                return;

            // End jumps the animators to their end values before the circle is hidden.
            _animatorSet.End();
            _rippleView.Visibility = ViewStates.Invisible;
            _isAnimating = false;
        }

        private float GetDip(float number)
        {
            // Converts dp to pixels and truncates to a whole pixel, even though a float is
            // returned.
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, number, Resources.DisplayMetrics);
        }

        /// <summary>
        /// The ripple view is the wrap (as a circle) that goes as default from a size of double the corner radius up a size of three times the corner radius
        /// </summary>
        private class RippleView : View
        {
            private Paint _paint;
            private float _radius;

            public RippleView(Context context, Paint paint, float radius) : base(context)
            {
                _paint = paint;
                _radius = radius;
            }

            protected override void OnDraw(Canvas canvas)
            {
                // Integer halves of the view size put the circle at the centre of its own bounds.
                var width = Width / 2;
                var height = Height / 2;

                canvas.DrawCircle(width, height, _radius, _paint);
            }

            /// <summary>
            /// The export lets ObjectAnimator call this by name on every frame; Invalidate then
            /// redraws the circle with the new radius.
            /// </summary>
            [Java.Interop.Export("setRadius")]
            public void SetRadius(float radius)
            {
                _radius = radius;

                Invalidate();
            }
        }
    }
}
