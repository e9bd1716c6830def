/*
 * Holds an adapter position and a view's point within its parent, as a Java object.
 */
using Android.Graphics;
using Java.Lang;
using Object = Java.Lang.Object;

namespace MeltaVo.Droid.Source.Views.Tour.GeneralTour
{
    public class TourItemVisualPositionInfo : Object
    {
        public int AdapterPosition { get; set; }

        public Point ViewPositionInParent { get; set; }
    }
}
