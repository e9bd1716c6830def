/*
 * Saves whether an image is rotating across Android view state save and restore.
 * RotatingImageState writes the flag after the base state as a one-element boolean array, and its
 * Parcel constructor reads it back from the same position. RotatingImageParcelableCreator,
 * returned through the exported CREATOR field, is what Android calls to build states and state
 * arrays from parcels.
 */
using Android.OS;

namespace MeltaVo.Droid.Source.Controls.RotatingImage
{
    public class RotatingImageState : global::Android.Views.View.BaseSavedState
    {
        #region Fields
        public bool IsRotating;
        #endregion

        #region Constructors

        public RotatingImageState(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exported as the static CREATOR field that Android reads when restoring this state type.
        /// </summary>
        [Java.Interop.ExportField("CREATOR")]
        public static RotatingImageParcelableCreator InititalizeCreator()
        {
            return new RotatingImageParcelableCreator();
        }
        #endregion

        // This constructor is called by derived classes when creating their SavedState objects
        public RotatingImageState(IParcelable parcelable) : base(parcelable) { }

        // This is used to regenerate your object. All Parcelables must have a CREATOR that
        // implements these two methods
        public RotatingImageState(Parcel source) : base(source)
        {
            // Sized to one entry to match the single-element array that WriteToParcel writes after
            // the base state.
            bool[] value = new bool[1];
            source.ReadBooleanArray(value);
            IsRotating = value[0];
        }

        public override void WriteToParcel(Parcel dest, [Android.Runtime.GeneratedEnum] ParcelableWriteFlags flags)
        {
            base.WriteToParcel(dest, flags);

            bool[] value = new bool[] { IsRotating };
            dest.WriteBooleanArray(value);
        }

        public override int DescribeContents()
        {
            return 0;
        }
    }
    public sealed class RotatingImageParcelableCreator : Java.Lang.Object, IParcelableCreator
    {
        #region Constructors

        public
        RotatingImageParcelableCreator(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public RotatingImageParcelableCreator()
        {
        }

        #endregion

        public Java.Lang.Object CreateFromParcel(global::Android.OS.Parcel source)
        {
            return new RotatingImageState(source);
        }


        public Java.Lang.Object[] NewArray(int size)
        {
            // A typed RotatingImageState array, so any entries stored in it must be this state
            // type; all slots start null.
            Java.Lang.Object[] arr = new RotatingImageState[size];
            return arr;
        }
    }
}
