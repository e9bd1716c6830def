/*
 * Gives the generic header an ExpandingContentHeaderContent as its content, created during
 * construction and placed below the navigation bar.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Droid.Source.Molecules.HeaderContents;

namespace MileFen.Droid.Source.Molecules.Headers
{
    /// <summary>
    /// A header with an expanding content (title and a custom content container).
    /// </summary>
    public class HeaderExpandingContent : BaseHeader<ExpandingContentHeaderContent>
    {
        public HeaderExpandingContent(Context context) : base(context) { }
        protected HeaderExpandingContent(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public HeaderExpandingContent(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public HeaderExpandingContent(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Called once from BaseHeader&lt;T&gt;.ConstructComponent, after the status and navigation
        /// bars have been added, using this view's Context.
        /// </summary>
        protected override ExpandingContentHeaderContent CreateHeaderContent() => new ExpandingContentHeaderContent(Context);
    }
}
