using System;
using Android.OS;
using View = Android.Views.View;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.ParcelableState
{
    /// <summary>
    /// Carries the current item index of a wheel across state saving.
    /// </summary>
    public class BaseWheelSavedState : View.BaseSavedState
    {
        public int CurrentItem { get; set; }

        public BaseWheelSavedState(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BaseWheelSavedState(IParcelable superState) : base(superState)
        {
        }
    }
}
