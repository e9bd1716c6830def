/*
 * Rebuilds its row of dot views from scratch whenever DotCount or ActiveDot changes, sizing each
 * dot to DotDiameter and spreading the dots by DotSpacing. Each dot's click raises DotClicked with
 * the index it was built at. Count, active index, diameter and spacing are saved with the view
 * state. They are restored in an order that rebuilds the row only once.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Controls.ProgressDots;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Row of DotCount dots; the ActiveDot is filled, the others are outlined. A tap on a dot
    /// raises DotClicked with its index.
    /// </summary>
    public class ProgressDotsView : LinearLayout
    {
        private int _dotCount;
        private int _activeDot;

        public event EventHandler<DotClickedEventArgs> DotClicked;

        public ProgressDotsView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ProgressDotsView(Context context) : this(context, null) { }

        public ProgressDotsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Android.Widget.Orientation.Horizontal;
            SetGravity(GravityFlags.Center);
            var density = context.Resources.DisplayMetrics.Density;
            // Diameter and spacing default to 8 density-independent pixels; at density 2 both are
            // 16 pixels.
            DotDiameter = (int)(8 * density);
            DotSpacing = (int)(8 * density);
        }

        /// <summary>
        /// Changing the diameter, spacing or colour does not rebuild the row; the new value shows
        /// on the next DotCount or ActiveDot change.
        /// </summary>
        public int DotDiameter { get; set; }

        public int DotSpacing { get; set; }

        public Color DotColor { get; set; } = Color.White;

        public int DotCount
        {
            get => _dotCount;
            set
            {
                // Negative counts are clamped to 0, which leaves the row empty.
                _dotCount = Math.Max(0, value);
                BuildDots();
            }
        }

        public int ActiveDot
        {
            get => _activeDot;
            set
            {
                // An index outside 0 to DotCount - 1 matches no dot, so every dot is built as
                // inactive.
                _activeDot = value;
                BuildDots();
            }
        }

        private void BuildDots()
        {
            RemoveAllViews();
            for (int i = 0; i < _dotCount; i++)
            {
                // All closures share the loop variable of a for loop, so each click handler
                // captures its own copy.
                var index = i;
                var dot = new DotView(DotDiameter, DotColor, i != _activeDot, Context);
                // Half the spacing on each side gives DotSpacing between neighbours; for example,
                // 8 becomes 4 + 4.
                var layoutParameters = new LayoutParams(DotDiameter, DotDiameter) { LeftMargin = DotSpacing / 2, RightMargin = DotSpacing / 2 };
                dot.Click += (sender, e) => DotClicked?.Invoke(this, new DotClickedEventArgs(index));
                AddView(dot, layoutParameters);
            }
        }

        protected override IParcelable OnSaveInstanceState()
        {
            return new ProgressDotsState(base.OnSaveInstanceState())
            {
                DotCount = _dotCount,
                DotDiameter = DotDiameter,
                DotSpacing = DotSpacing,
                ActiveDot = _activeDot
            };
        }

        protected override void OnRestoreInstanceState(IParcelable state)
        {
            if (state is ProgressDotsState savedState)
            {
                base.OnRestoreInstanceState(savedState.SuperState);
                DotDiameter = savedState.DotDiameter;
                DotSpacing = savedState.DotSpacing;
                // The field is set directly so that the DotCount setter below does the only
                // rebuild, with the restored active index.
                _activeDot = savedState.ActiveDot;
                DotCount = savedState.DotCount;
            }
            else
            {
                base.OnRestoreInstanceState(state);
            }
        }
    }
}
