/*
 * Draws an X, two diagonal lines from corner to corner, with a color and stroke thickness read
 * from styled attributes at construction and changeable later through properties. Each constructor
 * except the handle constructor chains to the three-argument one, which creates the stroke paint
 * before applying attributes, because the property setters write into that paint. The setters only
 * request a redraw once construction has finished.
 */
using System;
using static Android.Views.View;
using Android.Util;
using Android.Graphics;
using Android.Views;
using Android.Content;

namespace MeltaVo.Droid.Source.Controls
{
    public class CancelView : View
    {
        private Android.Graphics.Color mLineColor;
        private int mLineThickness;
        private Paint mPaint;
        /// <summary>
        /// Stays false while the constructor applies attributes, so the setters skip Invalidate
        /// during construction.
        /// </summary>
        private bool mInitialized = false;

        public CancelView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public CancelView(Context context) : this(context, null)
        {
        }

        /// <summary>
        /// Uses the theme's cancelViewStyle attribute as the default style.
        /// </summary>
        public CancelView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.cancelViewStyle)
        {
        }

        public CancelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            mPaint = new Paint(PaintFlags.AntiAlias);

            mPaint.SetStyle(Paint.Style.Stroke);

            ApplyAttributes(context, attrs, defStyle);

            mInitialized = true;
        }

        private void ApplyAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            // Widget_CancelView is the fallback style when neither the attributes nor the theme
            // style supply a value.
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.CancelView, defStyle, Resource.Style.Widget_CancelView);

            LineColor = a.GetColor(Resource.Styleable.CancelView_lineColor, Android.Graphics.Color.Black);
            // The default thickness is 1 dp in pixels, for example 3 px at display density 3.
            LineThickness = a.GetDimensionPixelSize(Resource.Styleable.CancelView_lineThickness, (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 1, Resources.DisplayMetrics));

            a.Recycle();
        }

        public Android.Graphics.Color LineColor
        {
            get => mLineColor;
            set
            {
                mLineColor = value;
                mPaint.Color = value;
                if (mInitialized)
                {
                    Invalidate();
                }
            }
        }

        public int LineThickness
        {
            get => mLineThickness;
            set
            {
                mLineThickness = value;
                mPaint.StrokeWidth = value;
                if (mInitialized)
                {
                    Invalidate();
                }
            }
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);
            // The first line runs from top-left to bottom-right and the second from bottom-left to
            // top-right, both sized by the canvas dimensions.
            canvas.DrawLine(0, 0, canvas.Width, canvas.Height, mPaint);
            canvas.DrawLine(0, canvas.Height, canvas.Width, 0, mPaint);
        }
    }
}
