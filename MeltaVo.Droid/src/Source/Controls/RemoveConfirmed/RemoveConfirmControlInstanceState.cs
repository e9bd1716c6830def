/*
 * Holds the state a remove-confirm control saves and restores through Android's view state
 * mechanism: a RemoveConfirmState value and an animation duration. WriteToParcel writes them after
 * the base state as one two-element int array, and the Parcel constructor reads them back in the
 * same order. Android rebuilds the object from a parcel through the exported CREATOR factory.
 * ConfirmTextChangedEventArgs separately carries a new confirm text to event handlers.
 */
using System;
using Android.OS;

namespace MeltaVo.Droid.Source.Controls.RemoveConfirmed
{
    public class ConfirmTextChangedEventArgs : EventArgs
    {
        public ConfirmTextChangedEventArgs(string newConfirmText)
        {
            NewConfirmText = newConfirmText;
        }

        public string NewConfirmText { get; private set; }
    }

    public class RemoveConfirmControlInstanceState : global::Android.Views.View.BaseSavedState
    {
        #region Constructors

        public RemoveConfirmControlInstanceState(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Exposed to Java as the static CREATOR field, which Android looks up to rebuild this
        /// state from a parcel.
        /// </summary>
        [Java.Interop.ExportField("CREATOR")]
        public static ConfirmControlStateParcelableCreator InititalizeCreator()
        {
            return new ConfirmControlStateParcelableCreator();
        }

        public RemoveConfirmState RemovalState { get; set; }

        public int ShortAnimationDuration { get; set; }
        #endregion

        // This constructor is called by derived classes when creating their SavedState objects
        public RemoveConfirmControlInstanceState(IParcelable parcelable) : base(parcelable) { }

        // This is used to regenerate your object. All Parcelables must have a CREATOR that
        // implements these two methods
        public RemoveConfirmControlInstanceState(Parcel source) : base(source)
        {
            // The superstate is already consumed by base(source); the array read here must hold
            // exactly two entries, state first, matching WriteToParcel.
            var value = new int[2];
            source.ReadIntArray(value);
            RemovalState = (RemoveConfirmState)value[0];
            ShortAnimationDuration = value[1];
        }

        public override void WriteToParcel(Parcel dest, [Android.Runtime.GeneratedEnum] ParcelableWriteFlags flags)
        {
            base.WriteToParcel(dest, flags);
            var value = new[]
            {
                (int) RemovalState,
                ShortAnimationDuration
            };
            dest.WriteIntArray(value);
        }

        public override int DescribeContents()
        {
            return 0;
        }
    }
}
