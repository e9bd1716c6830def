/*
 * Infers the soft keyboard from changes in its own height between measures: shrinking by more than
 * HeaderViewHeight counts as shown, growing by more than it counts as hidden.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection
{
    public class SoftKeyboardDetectingLinearLayout : BaseSoftKeyboardDetectingLinearLayout
    {
        public SoftKeyboardDetectingLinearLayout(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public SoftKeyboardDetectingLinearLayout(Context context) : base(context) { }
        public SoftKeyboardDetectingLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SoftKeyboardDetectingLinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // This must run before base.OnMeasure, which replaces MeasuredHeight. With a threshold
            // of 75, going from 1800 to 1000 reports shown with 1000, the new height, and going
            // back to 1800 reports hidden. Changes of 75 or less are ignored. The first measure
            // compares against 0 and so reports hidden.
            int actualHeight = MeasureSpec.GetSize(heightMeasureSpec);
            int currentHeight = MeasuredHeight;

            if (actualHeight != currentHeight)
            {
                if (currentHeight > actualHeight + HeaderViewHeight)
                {
                    HandleSoftKeyboardShown(actualHeight);
                }
                else if (actualHeight > currentHeight + HeaderViewHeight)
                {
                    HandleSoftKeyboardHidden();
                }
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
