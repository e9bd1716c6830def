/*
 * Shows a centered row with a small progress bar followed by a text label, as a load-more
 * indicator. The constructor reads text color and size from styled attributes, sets this layout's
 * own orientation and centering, and then builds a wrapper holding the progress bar and the label.
 * Text and IsIconVisible store their value and push it to those views once they exist.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MeltaVo.Droid.Source.Controls;
using Orientation = Android.Widget.Orientation;

namespace MeltaVo.Droid.Source.Widgets
{
    public class LoadMoreWidgetView : LinearLayout
    {
        /// <summary>
        /// Text size in pixels, as returned by GetDimensionPixelSize; it is 0 when the attribute is
        /// missing.
        /// </summary>
        private float mTextSize;
        private Color mTextColor;

        private AppCompatTextView textView;
        private BrandedProgressBar progressBar;
        private bool isIconVisible;
        private string textViewText;

        public LoadMoreWidgetView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle)
            : base(intpr, handle)
        {
        }

        public LoadMoreWidgetView(Context context) : this(context, null) { }

        /// <summary>
        /// Passes loadMoreWidgetStyle as the default style attribute so a theme can style the
        /// widget.
        /// </summary>
        public LoadMoreWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.loadMoreWidgetStyle) { }

        public LoadMoreWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.ApplyAttributes(context, attrs, defStyle);
            this.BuildViewStructure(context);  
        }

        private void ApplyAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            var tArr = context.ObtainStyledAttributes(attrs, Resource.Styleable.LoadMoreWidgetView, defStyle, Resource.Style.Pruimpje_LoadMoreWidget);

            try
            {
                // Falls back to black when no text color is set.
                mTextColor = tArr.GetColor(Resource.Styleable.LoadMoreWidgetView_loadmoretextColor, (int)Color.Black);
                mTextSize = tArr.GetDimensionPixelSize(Resource.Styleable.LoadMoreWidgetView_loadmoretextSize, 0);
            }
            finally
            {
                tArr.Recycle();
            }

            // Centering the outer layout puts the wrap-content wrapper, and so the spinner and
            // label, in the middle of the full-width row.
            this.Orientation = Orientation.Horizontal;
            LinearLayout.LayoutParams mLparams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            this.LayoutParameters = mLparams;
            SetGravity(GravityFlags.Center);
        }

        private void BuildViewStructure(Context context)
        {
            var layoutWrapper = GetWrapper(context);
            layoutWrapper.AddView(GetProgressbar(context));
            layoutWrapper.AddView(GetTextView(context));
            this.AddView(layoutWrapper);
        }

        private LinearLayout GetWrapper(Context context)
        {
            var container = new LinearLayout(context);
            LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            container.LayoutParameters = lp;
            container.SetGravity(GravityFlags.Center);
            return container;
        }

        private BrandedProgressBar GetProgressbar(Context context)
        {
            // 10dp becomes both the spinner's size and its end margin; at density 3.0 that is a 30
            // px square with 30 px spacing before the label.
            var px = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, context.Resources.DisplayMetrics);
            this.progressBar = new BrandedProgressBar(context);
            this.progressBar.ProgressColor = new Color(ContextCompat.GetColor(context, Resource.Color.load_more_widget_progress));
            var lp = new LinearLayout.LayoutParams(px, px);
            // SetMargins keeps the existing margins and only replaces the end margin.
            lp.SetMargins(lp.LeftMargin, lp.TopMargin, px, lp.BottomMargin);
            this.progressBar.LayoutParameters = lp;
            return this.progressBar;
        }
        private AppCompatTextView GetTextView(Context context)
        {
            textView = new AppCompatTextView(context);
            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            var px = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, context.Resources.DisplayMetrics);
            // 10dp above and below the label gives the row its vertical padding.
            lp.SetMargins(lp.LeftMargin, px, lp.RightMargin, px);
            textView.LayoutParameters = lp;
            // Pixel units, because mTextSize is already in pixels.
            textView.SetTextSize(ComplexUnitType.Px, this.mTextSize);
            textView.SetTextColor(this.mTextColor);
            // During construction Text has not been set yet, so the label starts empty until the
            // Text property is assigned.
            textView.Text = this.Text;
            return textView;
        }

        public string Text
        {
            get { return this.textViewText; }
            set
            { 
                this.textViewText = value;
                if (this.textView != null)
                {
                    this.textView.Text = value;
                }
            }
        }

        /// <summary>
        /// The progress bar is visible when built even though the stored flag starts false; only
        /// setting this property hides it.
        /// </summary>
        public bool IsIconVisible
        {
            get { return this.isIconVisible; }
            set
            {
                this.isIconVisible = value;
                if (this.progressBar != null)
                {
                    this.progressBar.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }
    }
}
