using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Check box shown over other content (the health terms); its state is toggled by the owner.
    /// </summary>
    public class OverlayCheckboxView : CheckBox
    {
        public OverlayCheckboxView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public OverlayCheckboxView(Context context) : base(context) { }

        public OverlayCheckboxView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
