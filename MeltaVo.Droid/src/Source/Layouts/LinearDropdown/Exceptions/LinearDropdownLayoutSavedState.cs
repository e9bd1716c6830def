using System;
using Android.OS;
using View = Android.Views.View;

namespace MeltaVo.Droid.Source.Layouts.LinearDropdown.Exceptions
{
    /// <summary>
    /// Carries the collapsed flag and the original height of a dropdown across state saving.
    /// </summary>
    public class LinearDropdownLayoutSavedState : View.BaseSavedState
    {
        public bool IsCollapsed { get; set; }

        public int OriginalHeight { get; set; }

        public LinearDropdownLayoutSavedState(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LinearDropdownLayoutSavedState(IParcelable superState) : base(superState)
        {
        }
    }
}
