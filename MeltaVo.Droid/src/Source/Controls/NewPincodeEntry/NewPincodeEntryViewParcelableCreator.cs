/*
 * Android Parcelable creator for NewPincodeEntryViewSavedState. CreateFromParcel rebuilds a saved
 * state by reading the parcel in that class's constructor, and NewArray allocates a typed array of
 * the requested size with every slot null.
 */
using Android.OS;
using System;
using Java.Lang;

namespace MeltaVo.Droid.Source.Controls.NewPincodeEntry
{
    public sealed class NewPincodeEntryViewParcelableCreator : Java.Lang.Object, IParcelableCreator
    {
		public NewPincodeEntryViewParcelableCreator(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public NewPincodeEntryViewParcelableCreator()
		{
		}
		
		public Java.Lang.Object CreateFromParcel(Parcel source) => new NewPincodeEntryViewSavedState(source);

        public Java.Lang.Object[] NewArray(int size) 
        {
            Java.Lang.Object[] pincodeEntryViewSavedState = new NewPincodeEntryViewSavedState[size];
            return pincodeEntryViewSavedState;
        }
    }
}
