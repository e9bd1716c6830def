/*
 * Sizes a TextureView to the largest box of a given width:height ratio that fits the space the
 * parent offers. SetAspectRatio stores the ratio and requests a new layout, and OnMeasure applies
 * it.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace MeltaVo.Droid.Code.Utils
{
    /// <summary>
    /// A TextureView that measures itself to a width:height ratio set by SetAspectRatio, so the
    /// camera preview is not stretched.
    /// </summary>
    public class AutoFitTextureView : TextureView
    {
        private int _ratioWidth;
        private int _ratioHeight;

        public AutoFitTextureView(Context context) : this(context, null) { }

        public AutoFitTextureView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public AutoFitTextureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected AutoFitTextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SetAspectRatio(int width, int height)
        {
            // Zero is allowed and turns the ratio off, since OnMeasure then uses the offered size.
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Size cannot be negative.");
            }

            _ratioWidth = width;
            _ratioHeight = height;
            RequestLayout();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            int width = MeasureSpec.GetSize(widthMeasureSpec);
            int height = MeasureSpec.GetSize(heightMeasureSpec);
            if (_ratioWidth == 0 || _ratioHeight == 0)
            {
                SetMeasuredDimension(width, height);
            }
            else if (width < (float)height * _ratioWidth / _ratioHeight)
            {
                // Width is the limit here: with ratio 4:3 and 1080 by 1920 offered, 1080 < 2560,
                // so the size is 1080 by 810.
                SetMeasuredDimension(width, width * _ratioHeight / _ratioWidth);
            }
            else
            {
                // Height is the limit here: with ratio 4:3 and 1920 by 1080 offered, the size is
                // 1440 by 1080; integer division truncates.
                SetMeasuredDimension(height * _ratioWidth / _ratioHeight, height);
            }
        }
    }
}
