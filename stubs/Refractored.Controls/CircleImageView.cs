// Stands in for Refractored.Controls.CircleImageView: an ImageView that a device draws clipped to a circle with a
// border. Nothing is drawn here; the border settings are kept.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Refractored.Controls
{
    public class CircleImageView : ImageView
    {
        public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int BorderWidth { get; set; }
    }
}
