/*
 * Keeps the selection widget's Checked and ChangesOnClick flags in a saved view state. They are
 * written to a parcel as a two-element array of "true"/"false" strings after the base state. The
 * creator reads them back in the same order.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.Interop;

namespace MeltaVo.Droid.Source.Widgets.SelectionWidget
{
    public class SelectionWidgetState
       : View.BaseSavedState
    {


        public bool Checked = false;
        public bool ChangesOnClick = true;


        /// <summary>
        /// Exposed as the static CREATOR field that Android looks up to rebuild this state from a
        /// parcel.
        /// </summary>
        [ExportField("CREATOR")]
        public static SelectionWidgetParcelableCreator InititalizeCreator()
        {
            return new SelectionWidgetParcelableCreator();
        }


        public SelectionWidgetState(IParcelable parcelable)
            : base(parcelable)
        {
        }

        public SelectionWidgetState(Parcel source)
            : base(source)
        {
            // The array is sized to the two strings WriteToParcel writes.
            string[] array = new string[2];
            source.ReadStringArray(array);

            // Anything other than the exact string "false", including null, reads back as true.
            Checked = !"false".Equals(array[0]);
            ChangesOnClick = !"false".Equals(array[1]);

        }

        public override void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            base.WriteToParcel(dest, flags);

            var array = new[] { Checked ? "true" : "false", ChangesOnClick ? "true" : "false" };

            dest.WriteStringArray(array);
        }

        public override int DescribeContents()
        {
            return 0;
        }

    }

    public sealed class SelectionWidgetParcelableCreator
         : Java.Lang.Object, IParcelableCreator
    {
        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return new SelectionWidgetState(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            var array = new SelectionWidgetState[size];
            return array;
        }
    }
}
