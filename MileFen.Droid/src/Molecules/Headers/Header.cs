using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Molecules.HeaderContents;
using MileFen.Core.Definitions.Molecules.Headers;

namespace MileFen.Droid.Source.Molecules.Headers
{
    /// <summary>
    /// The plain header: a navigation bar with title and back button, no content of its own.
    /// </summary>
    public class Header : BaseHeader<IHeaderContent>, IHeader
    {
        public Header(Context context) : base(context) { }
        protected Header(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public Header(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public Header(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public Color EndBackgroundColor { get; set; }

        /// <summary>
        /// The status bar colour the screen starts with before any scroll transition.
        /// </summary>
        public Color? InitialStatusBarTransitionColor { get; set; }

        protected override IHeaderContent CreateHeaderContent() => null;
    }
}
