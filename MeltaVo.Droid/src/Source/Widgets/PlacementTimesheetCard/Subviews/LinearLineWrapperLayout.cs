/*
 * Caps the width a LinearLayout may take at a configurable maximum. OnMeasure rewrites the width
 * measure spec before the normal LinearLayout measuring runs. Once a measure pass has happened,
 * the MaxWidth setter requests a new layout so a changed cap takes effect.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Util;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Subviews
{
    public class LinearLineWrapperLayout : LinearLayout
    {
        /// <summary>
        /// Zero or less means no cap, and OnMeasure then passes the parent's spec through
        /// unchanged.
        /// </summary>
        private int mMaxWidth = 0;
        /// <summary>
        /// Set on the first measure; until then, changing MaxWidth does not request a layout.
        /// </summary>
        private bool mMeasured = false;

        public LinearLineWrapperLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }


        public LinearLineWrapperLayout(Context context)
            : base(context)
        {
        }

        public LinearLineWrapperLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public LinearLineWrapperLayout(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (mMaxWidth > 0)
            {
                var widthMode = View.MeasureSpec.GetMode(widthMeasureSpec);
                var widthSize = View.MeasureSpec.GetSize(widthMeasureSpec);
                switch (widthMode)
                {
                    case MeasureSpecMode.AtMost:
                    case MeasureSpecMode.Exactly:
                        // Example: with a cap of 1000 and an Exactly spec of 1200, the spec
                        // becomes AtMost 1000, so the layout may end up narrower than 1000; specs
                        // at or below the cap are left as given.
                        if (widthSize > mMaxWidth)
                        {
                            widthMeasureSpec = View.MeasureSpec.MakeMeasureSpec(mMaxWidth, MeasureSpecMode.AtMost);
                        }
                        break;
                    // Without a bound from the parent, the cap becomes the upper limit.
                    case MeasureSpecMode.Unspecified:
                        widthMeasureSpec = View.MeasureSpec.MakeMeasureSpec(mMaxWidth, MeasureSpecMode.AtMost);
                        break;
                }
            }

            mMeasured = true;
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }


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

    }
}
