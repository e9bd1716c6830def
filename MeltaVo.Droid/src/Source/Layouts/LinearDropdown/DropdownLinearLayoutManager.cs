using System;
using Android.Content;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Layouts.LinearDropdown
{
    /// <summary>
    /// Linear layout manager for lists whose rows expand and collapse (dropdowns).
    /// </summary>
    public class DropdownLinearLayoutManager : LinearLayoutManager
    {
        public DropdownLinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public DropdownLinearLayoutManager(Context context) : base(context) { }

        public override bool SupportsPredictiveItemAnimations() => false;
    }
}
