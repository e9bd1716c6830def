using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.CardView.Widget;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Card that hosts the content of the card widgets (news, payments, shortcuts, timesheets).
    /// </summary>
    public class ContentCardView : CardView
    {
        public ContentCardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ContentCardView(Context context) : base(context) { }

        public ContentCardView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ContentCardView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
    }
}
