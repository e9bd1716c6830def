using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace MeltaVo.Droid.Encapsulator.Services
{
    /// <summary>
    /// The plain text entry of the old login and registration forms; it adds nothing to EditText.
    /// </summary>
    public class DefaultEditText : EditText
    {
        public DefaultEditText(Context context) : base(context) { }

        public DefaultEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public DefaultEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected DefaultEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
