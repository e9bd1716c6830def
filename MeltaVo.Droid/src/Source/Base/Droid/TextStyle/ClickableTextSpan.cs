/*
 * Makes a span of text clickable and forwards each click to the supplied action. The span draws
 * underlined and bold unless the three-argument constructor turns either off, and the shorter
 * constructors default the missing flags to true.
 */
using System;
using Android.Graphics;
using Android.Text.Style;
using Android.Text;
using Android.Views;

namespace MeltaVo.Droid.Source.Base.Droid.TextStyle
{
    internal class ClickableTextSpan : ClickableSpan
    {
        private Action<View> mOnSpanClicked;

        public ClickableTextSpan(Action<View> spanClicked) : this(spanClicked, true, true) { }
        public ClickableTextSpan(Action<View> spanClicked, bool underline) : this(spanClicked, underline, true) { }
        private bool mUnderline = true;
        private bool mBold = true;
        public ClickableTextSpan(Action<View> spanClicked, bool underline, bool bold)
        {
            mOnSpanClicked = spanClicked;
            mUnderline = underline;
            mBold = bold;
        }

        public override void OnClick(View widget)
        {
            // With a null action a click on the span does nothing.
            if (mOnSpanClicked != null)
            {
                mOnSpanClicked(widget);
            }
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            // The base call applies the default link colour and underline first, so the flags
            // below override only what they set. With bold off, the typeface is left as it was.
            base.UpdateDrawState(ds);
            ds.UnderlineText = mUnderline;
            if (mBold)
            {
                ds.SetTypeface(Typeface.DefaultFromStyle(TypefaceStyle.Bold));
            }
        }
    }
}
