/*
 * LinearLayout that caps its measured width and height at MaxWidth and MaxHeight by rewriting the
 * parent's measure specs before LinearLayout measures. A limit of 0 or less leaves that dimension
 * untouched.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Layouts
{
    public class RestrictableLinearLayout : LinearLayout
    {
        private int mMaxWidth = 0;
        private int mMaxHeight = 0;
        /// <summary>
        /// Set by the first measure, so limit changes before then do not request a layout.
        /// </summary>
        private bool mMeasured = false;

        public RestrictableLinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public RestrictableLinearLayout(Context context) : base(context) { }
        public RestrictableLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RestrictableLinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (mMaxWidth > 0)
            {
                MeasureSpecMode specMode = MeasureSpec.GetMode(widthMeasureSpec);
                int specSize = MeasureSpec.GetSize(widthMeasureSpec);

                // Unspecified becomes AtMost the limit, and AtMost or Exactly above the limit
                // becomes AtMost the limit. For example, an Exactly 500 spec with MaxWidth 300
                // lets the layout take any width up to 300. Specs at or below the limit pass
                // through with their mode kept.
                switch (specMode)
                {
                    case MeasureSpecMode.Unspecified:
                        widthMeasureSpec = MeasureSpec.MakeMeasureSpec(mMaxWidth, MeasureSpecMode.AtMost);
                        break;
                    case MeasureSpecMode.AtMost:
                    case MeasureSpecMode.Exactly:
                        if (specSize > mMaxWidth)
                        {
                            widthMeasureSpec = MeasureSpec.MakeMeasureSpec(mMaxWidth, MeasureSpecMode.AtMost);
                        }
                        break;
                }
            }

            // Height follows the same rules as width.
            if (mMaxHeight > 0)
            {
                MeasureSpecMode specMode = MeasureSpec.GetMode(heightMeasureSpec);
                int specSize = MeasureSpec.GetSize(heightMeasureSpec);

                switch (specMode)
                {
                    case MeasureSpecMode.Unspecified:
                        heightMeasureSpec = MeasureSpec.MakeMeasureSpec(mMaxHeight, MeasureSpecMode.AtMost);
                        break;
                    case MeasureSpecMode.AtMost:
                    case MeasureSpecMode.Exactly:
                        if (specSize > mMaxHeight)
                        {
                            heightMeasureSpec = MeasureSpec.MakeMeasureSpec(mMaxHeight, MeasureSpecMode.AtMost);
                        }
                        break;
                }
            }

            mMeasured = true;
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        /// <summary>
        /// Limit in pixels, like measure spec sizes; changing it after the first measure requests a
        /// layout so the new cap applies.
        /// </summary>
        public int MaxWidth
        {
            get
            {
                return mMaxWidth;
            }
            set
            {
                mMaxWidth = value;

                if (mMeasured)
                {
                    RequestLayout();
                }
            }
        }

        public int MaxHeight
        {
            get
            {
                return mMaxHeight;
            }
            set
            {
                mMaxHeight = value;

                if (mMeasured)
                {
                    RequestLayout();
                }
            }
        }
    }
}
