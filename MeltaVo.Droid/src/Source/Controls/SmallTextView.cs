using System;
using Android.Content;
using AndroidX.AppCompat.Widget;
using Android.Util;
using MeltaVo.Droid;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Implementation for a small text view
    /// </summary>
    public class SmallTextView : AppCompatTextView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="intpr">The java reference pointer</param>
        /// <param name="handle">the Java.Interop handler</param>
        public SmallTextView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        public SmallTextView(Context context) : this(context, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        /// <param name="attrs"></param>
        public SmallTextView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.SmallTextView)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        /// <param name="attrs"></param>
        /// <param name="defStyle"></param>
        public SmallTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }
}
