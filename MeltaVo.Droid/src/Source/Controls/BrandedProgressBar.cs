/*
 * Tints a progress bar's indeterminate drawable with a color read from its styled attributes or
 * set later through ProgressColor. The constructor resolves attributes from the layout, the
 * defStyle theme attribute and the Remington_ProgressBar style, applies them, and then recycles
 * the array.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Resource = MeltaVo.Droid.Resource;

namespace MeltaVo.Droid.Source.Controls
{
    public class BrandedProgressBar : ProgressBar
    {
        private Color mProgressColor;

        public BrandedProgressBar(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public BrandedProgressBar(Context context) : this(context, null) { }

        public BrandedProgressBar(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.progressBarStyle) { }

        public BrandedProgressBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.BrandedProgressBar, defStyle, Resource.Style.Remington_ProgressBar);
            ApplyStyleSettings(attributes);
            attributes.Recycle();
        }

        private void ApplyStyleSettings(Android.Content.Res.TypedArray attributes)
        {
            // The color is applied only when the attribute is present; otherwise the drawable
            // keeps its own colors and mProgressColor stays at its default.
            bool hasColor = attributes.HasValue(Resource.Styleable.BrandedProgressBar_progressColor);
            if (hasColor)
            {
                ProgressColor = attributes.GetColor(Resource.Styleable.BrandedProgressBar_progressColor, -1);
            }
        }

        public Color ProgressColor
        {
            get => mProgressColor;
            set
            {
                mProgressColor = value;
                ApplyProgressColor(value);
            }
        }

        private void ApplyProgressColor(Color color)
        {
            // SrcIn keeps the drawable's alpha shape and replaces its color, and only the
            // indeterminate drawable is affected, not the determinate progress.
            IndeterminateDrawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);
        }
    }
}
