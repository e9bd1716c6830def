/*
 * Saved view state that carries two pincode strings after the base view state. WriteToParcel
 * writes them as one string array, and the Parcel constructor reads them back in the same order.
 * The exported CREATOR field supplies the creator that invokes that constructor, so the write and
 * read sides must change together.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;

namespace MeltaVo.Droid.Source.Controls.DoublePincodeEntry
{
	public class DoublePincodeEntryState : View.BaseSavedState
    {
        private string firstPincode = string.Empty;

        private string secondPincode = string.Empty;

        public DoublePincodeEntryState(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

		/// <summary>
		/// ExportField publishes this method's result as the static Java CREATOR field, which
		/// Android looks up to unparcel this type.
		/// </summary>
		[ExportField ("CREATOR")]
        new public static DoublePincodeEntryParcelableCreator InititalizeCreator()
        {
            return new DoublePincodeEntryParcelableCreator();
        }

        /// <summary>
        /// Wraps the parent view's state; both pincodes stay empty strings until set.
        /// </summary>
        public DoublePincodeEntryState(IParcelable parcelable) : base(parcelable)
        {
        }

        public DoublePincodeEntryState(Parcel source) : base(source)
        {
            // ReadStringArray fills a caller-supplied array whose length must equal the written
            // count, two here; index 0 is the first pincode and index 1 the second.
            var strings = new string[2];
            source.ReadStringArray(strings);
            this.firstPincode = strings[0];
            this.secondPincode = strings[1];
        }

        public override void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            // Base state goes first so that the Parcel constructor's base call consumes it before
            // the string array is read.
            base.WriteToParcel(dest, flags);

            string[] strings = new string[] { this.firstPincode, this.secondPincode };

            dest.WriteStringArray(strings);
        }

        public override int DescribeContents()
        {
            return 0;
        }

        public string FirstPincode
        {
            get { return this.firstPincode; }
            set { this.firstPincode = value; }
        }

        public string SecondPincode
        {
            get { return this.secondPincode; }
            set { this.secondPincode = value; }
        }

    }
}
