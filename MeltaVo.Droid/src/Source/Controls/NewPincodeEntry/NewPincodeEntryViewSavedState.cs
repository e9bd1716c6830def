/*
 * Saved view state that holds one PIN string. The PIN is written after the base state as a
 * one-element string array and read back in the same order.
 */
using System;
using Android.OS;
using View = Android.Views.View;

namespace MeltaVo.Droid.Source.Controls.NewPincodeEntry
{
	public class NewPincodeEntryViewSavedState : View.BaseSavedState
	{
		public string Pincode;
		
		/// <summary>
		/// Exported as the static CREATOR field that Android looks up to rebuild this Parcelable.
		/// </summary>
		[Java.Interop.ExportField("CREATOR")]
		public static NewPincodeEntryViewParcelableCreator InititalizeCreator() => new NewPincodeEntryViewParcelableCreator();
		
		public NewPincodeEntryViewSavedState(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public NewPincodeEntryViewSavedState(IParcelable parcelable) : base(parcelable)
		{
		}

		public NewPincodeEntryViewSavedState(Parcel source) 
			: base (source)
		{
			// The array length must match the one written by WriteToParcel, which is one, or
			// ReadStringArray fails.
			string[] pincodes = new string[1];

			source.ReadStringArray(pincodes); // This can still be null here.
			
			Pincode = pincodes[0];
		}

		public override void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
			base.WriteToParcel(dest, flags);
			
			string[] pincodes = new string[] { Pincode};
			dest.WriteStringArray(pincodes);
		}

		public override int DescribeContents() => 0;
	}
}
