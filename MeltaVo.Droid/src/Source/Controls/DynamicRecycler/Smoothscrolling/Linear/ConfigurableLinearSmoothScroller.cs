/*
 * Smooth scroller for a LinearLayoutManager that maps a snap-type enum to the vertical snap
 * preference. It derives the scroll duration from a configurable speed and the screen density, and
 * it shifts the computed target distance by fixed offsets. The layout manager supplies the
 * direction vector toward the target.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.Smoothscrolling.Linear
{
    /**
    * Simple {@link LinearSmoothScroller} that scrolls to the selected position, overrides the Snap
    * preference and adds support for modifying the scroll speed (number of vertical/horizontal
    * pixels per second)).
    */
    public sealed class ConfigurableLinearSmoothScroller : LinearSmoothScroller
    {
        private LinearLayoutManager mLayoutManager;
        /// <summary>
        /// Computed once in the constructor, so a later change to SmoothScrollSpeed does not change
        /// the scroll duration for this instance.
        /// </summary>
        private readonly float millisPerPixel;

        public ConfigurableLinearSmoothScroller(IntPtr javaReference, JniHandleOwnership transer) : base(javaReference, transer)
        {
        }

        public ConfigurableLinearSmoothScroller(Context context, LinearLayoutManager linearLayoutManager, SmoothScrollSnapType snapPreference, float smoothScrollSpeed) : base(context)
        {
            mLayoutManager = linearLayoutManager;
            SnapPreference = snapPreference;
            SmoothScrollSpeed = smoothScrollSpeed;

            // SmoothScrollSpeed has to be assigned before this call, because
            // CalculateSpeedPerPixel divides it by the density.
            millisPerPixel = CalculateSpeedPerPixel(context.Resources.DisplayMetrics);
        }

        public float SmoothScrollSpeed { get; set; }

        public SmoothScrollSnapType SnapPreference { get; set; }

        public int VerticalOffset { get; set; }

        public int HorizontalOffset { get; set; }

        /// <summary>
        /// Only the vertical preference is overridden, so horizontal snapping keeps the base
        /// behaviour; unlisted values fall back to SnapToAny.
        /// </summary>
        protected override int VerticalSnapPreference
        {
            get
            {
                switch (SnapPreference)
                {
                    case SmoothScrollSnapType.SnapAny:
                        return LinearSmoothScroller.SnapToAny;
                    case SmoothScrollSnapType.SnapToBottom:
                        return LinearSmoothScroller.SnapToEnd;
                    case SmoothScrollSnapType.SnapToTop:
                        return LinearSmoothScroller.SnapToStart;
                    default:
                        return LinearSmoothScroller.SnapToAny;
                }
            }
        }

        public override RecyclerView.LayoutManager LayoutManager
        {
            get
            {
                return mLayoutManager;
            }
        }

        public override PointF ComputeScrollVectorForPosition(int targetPosition)
        {
            return mLayoutManager.ComputeScrollVectorForPosition(targetPosition);
        }

        protected override float CalculateSpeedPerPixel(DisplayMetrics displayMetrics)
        {
            // Gives milliseconds per pixel. Example: speed 50 at 400 dpi gives 0.125 ms per pixel.
            return (SmoothScrollSpeed / (int)displayMetrics.DensityDpi);
        }

        protected override int CalculateTimeForScrolling(int dx)
        {
            // Rounds up, so any nonzero distance takes at least 1 ms. Example: 1000 px at 0.125
            // gives 125 ms, and 3 px gives ceil(0.375) = 1 ms.
            return (int)Math.Ceiling(Math.Abs(dx) * millisPerPixel);
        }

        public override int CalculateDyToMakeVisible(View view, int snapPreference)
        {
            // The offset is added after the base computes the snap distance, so the target stops
            // shifted by that many pixels; the default of 0 leaves it unchanged.
            return base.CalculateDyToMakeVisible(view, snapPreference) + VerticalOffset;
        }

        public override int CalculateDxToMakeVisible(View view, int snapPreference)
        {
            return base.CalculateDxToMakeVisible(view, snapPreference) + HorizontalOffset;
        }

    }
}
