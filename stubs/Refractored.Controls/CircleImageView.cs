// Stands in for Refractored.Controls.CircleImageView: an ImageView that a device draws clipped to a circle with a
// border. Nothing is drawn here; the border settings are kept.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Refractored.Controls
{
    public class CircleImageView : ImageView
    {
        public CircleImageView(Context context) : base(context) { }

        public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public CircleImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected CircleImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int BorderWidth { get; set; }

        public Color BorderColor { get; set; } = Color.Black;
    }
}
