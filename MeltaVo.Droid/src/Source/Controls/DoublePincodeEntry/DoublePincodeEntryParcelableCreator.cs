/*
 * Parcelable creator that Android calls to rebuild DoublePincodeEntryState objects from a parcel
 * and to allocate typed arrays of them.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views.InputMethods;

namespace MeltaVo.Droid.Source.Controls.DoublePincodeEntry
{
    public sealed class DoublePincodeEntryParcelableCreator : Java.Lang.Object, IParcelableCreator
    {
        /// <summary>
        /// Handle constructor lets the Xamarin runtime wrap an existing Java-side instance.
        /// </summary>
        public DoublePincodeEntryParcelableCreator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DoublePincodeEntryParcelableCreator()
        {
        }

        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return new DoublePincodeEntryState(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            var array = new DoublePincodeEntryState[size];
            return array;
        }
    }
}
