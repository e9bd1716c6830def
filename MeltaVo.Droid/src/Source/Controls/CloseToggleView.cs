/*
 * Draws an X from two diagonals that span the middle 60% of each axis, using one reused paint
 * whose colour and width are set at draw time. Setting LineColor stores the colour and
 * invalidates, so the next OnDraw uses it.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Close button drawn as a cross in LineColor.
    /// </summary>
    public class CloseToggleView : View
    {
        private readonly Paint _paint = new Paint(PaintFlags.AntiAlias);
        private Color _lineColor = Color.Black;

        public CloseToggleView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public CloseToggleView(Context context) : this(context, null) { }

        public CloseToggleView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Stroke only, with the default butt caps, so the line ends are square.
            _paint.SetStyle(Paint.Style.Stroke);
        }

        public Color LineColor
        {
            get => _lineColor;
            set
            {
                _lineColor = value;
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            float w = Width, h = Height;
            _paint.Color = _lineColor;
            // Width is a twelfth of the shorter side, at least 1 px: a 60×36 view gives 3 px.
            _paint.StrokeWidth = Math.Max(1f, Math.Min(w, h) / 12f);
            // Top-left to bottom-right, then top-right to bottom-left; both lines pass through the
            // centre.
            canvas.DrawLine(w * 0.2f, h * 0.2f, w * 0.8f, h * 0.8f, _paint);
            canvas.DrawLine(w * 0.8f, h * 0.2f, w * 0.2f, h * 0.8f, _paint);
        }
    }
}
