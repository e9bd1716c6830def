/*
 * Saved view state that carries seven float metrics (icon size, title text size and four title
 * paddings) through a Parcel. The exported CREATOR lets Android rebuild the state from a parcel
 * via the Parcel constructor. WriteToParcel writes one float array after the base state, and the
 * Parcel constructor reads it back in the same order.
 */
using System;
using Android.OS;
using Android.Views;
using Java.Interop;

namespace MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget
{
    public class AutoSizingHeaderWidgetState : View.BaseSavedState
    {
        /// <summary>
        /// Exported as the static Java field CREATOR, which Android looks up when unparcelling this
        /// state.
        /// </summary>
        [ExportField("CREATOR")]
        public static AutoSizingHeaderWidgetParcelableCreator InititalizeCreator()
        {
            return new AutoSizingHeaderWidgetParcelableCreator();
        }

        public float IconWidth;
        public float IconHeight;
        public float TitleTextSize;
        public float TitlePaddingLeft;
        public float TitlePaddingRight;
        public float TitlePaddingTop;
        public float TitlePaddingBottom;

        /// <summary>
        /// Wraps the super state; all metrics stay 0 until the caller assigns them.
        /// </summary>
        public AutoSizingHeaderWidgetState(IParcelable parcelable) : base(parcelable)
        {
        }

        public AutoSizingHeaderWidgetState(Parcel source) : base(source)
        {
            // ReadFloatArray fills a preallocated array, so its length must match the seven values
            // WriteToParcel writes.
            var floated = new float[7];

            source.ReadFloatArray(floated);

            // The parcel order is left, top, right, bottom for the paddings, not the field order,
            // and it must stay identical to WriteToParcel.
            IconWidth = floated[0];
            IconHeight = floated[1];
            TitleTextSize = floated[2];
            TitlePaddingLeft = floated[3];
            TitlePaddingTop = floated[4];
            TitlePaddingRight = floated[5];
            TitlePaddingBottom = floated[6];
        }

        public override void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            // The base state is written first, matching the base(source) read in the Parcel
            // constructor.
            base.WriteToParcel(dest, flags);
            float[] floated =
            {
                IconWidth,
                IconHeight,
                TitleTextSize,
                TitlePaddingLeft,
                TitlePaddingTop,
                TitlePaddingRight,
                TitlePaddingBottom
            };
            dest.WriteFloatArray(floated);
        }

        public override int DescribeContents()
        {
            return 0;
        }
    }

    public sealed class AutoSizingHeaderWidgetParcelableCreator : Java.Lang.Object, IParcelableCreator
    {
        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return new AutoSizingHeaderWidgetState(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            // The array is typed as the state class so Android receives the right element type.
            Java.Lang.Object[] a = new AutoSizingHeaderWidgetState[size];
            return a;
        }
    }
}
