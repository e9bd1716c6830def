/*
 * Clips an image view to an oval outline and, each time the size changes, replaces the background
 * with a transparent oval that carries the optional border stroke. The border and shadow
 * properties are only read in OnSizeChanged, so changes made after layout show at the next size
 * change.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Image view shown as a circle, optionally with a border and a shadow. ImageBytes keeps the bytes
    /// of the image last shown.
    /// </summary>
    public class CircularImageView : ImageView
    {
        public CircularImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public CircularImageView(Context context) : this(context, null) { }

        public CircularImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // With ClipToOutline the outline taken from the oval background clips the image into a
            // circle.
            ClipToOutline = true;
        }

        public bool HasBorder { get; set; }

        public int BorderWidth { get; set; }

        public Color BorderColor { get; set; } = Color.Black;

        public bool HasShadow { get; set; }

        public byte[] ImageBytes { get; set; }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            var circle = new GradientDrawable();
            circle.SetShape(ShapeType.Oval);
            circle.SetColor(Color.Transparent);
            // A border is drawn only when it is enabled and its width is positive; zero or a
            // negative width gives no stroke.
            if (HasBorder && BorderWidth > 0)
                circle.SetStroke(BorderWidth, BorderColor);
            Background = circle;
            // Elevation follows the border width: a 4 px border gives 6, a 0 px border gives 2;
            // without HasShadow it is set back to 0.
            Elevation = HasShadow ? BorderWidth + 2 : 0;
        }
    }
}
