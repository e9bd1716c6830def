/*
 * Draws a two-segment check mark in OnDraw, with each coordinate taken as a fraction of the
 * current width and height so the mark scales with the view. Setting CheckColor stores it and
 * invalidates, and the colour and stroke width are applied to the one shared paint at draw time.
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
    /// Check mark drawn in CheckColor, scaled to the view's size.
    /// </summary>
    public class CheckView : View
    {
        private readonly Paint _paint = new Paint(PaintFlags.AntiAlias);
        private Color _checkColor = Color.Black;

        public CheckView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public CheckView(Context context) : this(context, null) { }

        public CheckView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Stroke style with round caps makes the two lines read as one tick with soft ends.
            _paint.SetStyle(Paint.Style.Stroke);
            _paint.StrokeCap = Paint.Cap.Round;
        }

        public Color CheckColor
        {
            get => _checkColor;
            set
            {
                _checkColor = value;
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            float w = Width, h = Height;
            _paint.Color = _checkColor;
            // Stroke is a tenth of the shorter side but at least 1 px: a 48×30 view gives 3 px, a
            // 6×6 view gives 0.6, raised to 1.
            _paint.StrokeWidth = Math.Max(1f, Math.Min(w, h) / 10f);
            // Short arm from (15%, 55%) down to (40%, 80%); the long arm starts at that same point
            // and rises to (85%, 25%), so the two segments join.
            canvas.DrawLine(w * 0.15f, h * 0.55f, w * 0.4f, h * 0.8f, _paint);
            canvas.DrawLine(w * 0.4f, h * 0.8f, w * 0.85f, h * 0.25f, _paint);
        }
    }
}
