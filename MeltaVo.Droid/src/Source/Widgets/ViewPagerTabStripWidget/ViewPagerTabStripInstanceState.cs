/*
 * Saves the tab strip's CurrentPosition in a view saved state. WriteToParcel writes the base state
 * and then one int, and the Parcel constructor, reached through the creator exported as CREATOR,
 * reads them in the same order.
 */
using Android.OS;
using System;
using Android.Runtime;
using Android.Views;
using Java.Interop;

namespace MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget
{
    public class ViewPagerTabStripInstanceState
        : View.BaseSavedState
    {

        [ExportField("CREATOR")]
        public static ViewPagerTabStripParcelableCreator InititalizeCreator()
        {
            return new ViewPagerTabStripParcelableCreator();
        }


        public ViewPagerTabStripInstanceState(IParcelable parcelable)
            : base(parcelable)
        {

        }

        public ViewPagerTabStripInstanceState(Parcel source)
            : base(source)
        {
            // Must read exactly what WriteToParcel wrote after the base state: one int.
            CurrentPosition = source.ReadInt();
        }


        public override void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            base.WriteToParcel(dest, flags);
            dest.WriteInt(CurrentPosition);
        }

        public override int DescribeContents()
        {
            return 0;
        }

        public int CurrentPosition { get; set; }
    }


    public sealed class ViewPagerTabStripParcelableCreator
         : Java.Lang.Object, IParcelableCreator
    {
        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return new ViewPagerTabStripInstanceState(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            // Returns an array of the requested length for the parcel framework to fill.
            var array = new ViewPagerTabStripInstanceState[size];
            return array;
        }
    }
}
