/*
 * Saves four text values of the slider setting widget in a view saved state: the range's minimum
 * and maximum texts and the two pin values. WriteToParcel writes the base state and then one
 * string array. The Parcel constructor, reached through the creator exported as CREATOR, reads
 * them back in the same order, so each field's array position must match on both sides.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.Interop;

namespace MeltaVo.Droid.Source.Widgets.SliderSettingWidget
{
    public class SliderSettingWidgetSavedState
       : View.BaseSavedState
    {

        /// <summary>
        /// All four fields are null when the state only wraps a superstate.
        /// </summary>
        public string MinimumRangeText = null;
        public string MaximumRangeText = null;
        public string LeftRangePinValue = null;
        public string RightRangePinValue = null;


        [ExportField("CREATOR")]
        public static SliderSettingWidgetParcelableCreator InititalizeCreator()
        {
            return new SliderSettingWidgetParcelableCreator();
        }


        /// <summary>
        /// Constructors taking a Java reference and an ownership value are used by the Xamarin
        /// runtime to wrap an existing Java object.
        /// </summary>
        public SliderSettingWidgetSavedState(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {

        }

        public SliderSettingWidgetSavedState(IParcelable parcelable)
            : base(parcelable)
        {
        }

        public SliderSettingWidgetSavedState(Parcel source)
            : base(source)
        {
            // The array is sized to the four strings written, in the order minimum, maximum, left
            // pin, right pin.
            string[] array = new string[4];
            source.ReadStringArray(array);

            MinimumRangeText = array[0];
            MaximumRangeText = array[1];
            LeftRangePinValue = array[2];
            RightRangePinValue = array[3];
        }


        public override void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            base.WriteToParcel(dest, flags);

            var array = new[] { MinimumRangeText, MaximumRangeText, LeftRangePinValue, RightRangePinValue };

            dest.WriteStringArray(array);
        }

        public override int DescribeContents()
        {
            return 0;
        }

    }


    public sealed class SliderSettingWidgetParcelableCreator
          : Java.Lang.Object,IParcelableCreator{

        public SliderSettingWidgetParcelableCreator(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Used by InititalizeCreator to build the exported CREATOR instance.
        /// </summary>
        public SliderSettingWidgetParcelableCreator()
        {
        }

        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return new SliderSettingWidgetSavedState(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            var array = new SliderSettingWidgetSavedState[size];
            return array;
        }
    }

}
