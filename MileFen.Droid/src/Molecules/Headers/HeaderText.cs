/*
 * Gives the generic header a HeaderContentTextField as its content, placed below the navigation
 * bar during construction.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Droid.Source.Molecules.HeaderContents;

namespace MileFen.Droid.Source.Molecules.Headers
{
    /// <summary>
    /// A header with a large text below the navigation bar.
    /// </summary>
    public class HeaderText : BaseHeader<HeaderContentTextField>
    {
        public HeaderText(Context context) : base(context) { }
        protected HeaderText(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public HeaderText(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public HeaderText(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Called once by BaseHeader&lt;T&gt;.ConstructComponent; the result becomes HeaderContent
        /// and is appended as the last child.
        /// </summary>
        protected override HeaderContentTextField CreateHeaderContent() => new HeaderContentTextField(Context);
    }
}
