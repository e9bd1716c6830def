/*
 * Shows a list of NetworkLookupData entries as rounded, colored chips, each a wrapper layout
 * holding one text view. Corner radius, colors and text size are read once from styled attributes
 * in the constructor. Assigning StringList clears all children and rebuilds them with that
 * styling.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Model.Network;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Widgets
{
    public class StringListWidgetView : LinearLayout
    {
        private int cornerRadius;
        private Color textColor;
        private Color backgroundColor;
        private int textSize;
        private Context context;
        private int padding;
        /// <summary>
        /// Starts empty rather than null, though the setter can later store null.
        /// </summary>
        private List<NetworkLookupData> stringList = new List<NetworkLookupData>();

        public StringListWidgetView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public StringListWidgetView(Context context) : this(context, (IAttributeSet)null) { }

        public StringListWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.StringListStyle) { }

        public StringListWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // 8dp converted to pixels for the current density. At a density of 2.0 this is 16
            // pixels.
            padding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 8, Resources.DisplayMetrics);
            // Must be set before ApplyAttributes, which reads this field.
            this.context = context;
            ApplyAttributes(attrs, defStyle);
        }

        #region Private Methods
        private void ApplyAttributes(IAttributeSet attrs, int defStyle)
        {
            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.StringListWidgetView, defStyle, Resource.Style.AppTheme);
            try
            {
                cornerRadius = attributes.GetDimensionPixelSize(Resource.Styleable.StringListWidgetView_cornerRadius, 0);
                backgroundColor = attributes.GetColor(Resource.Styleable.StringListWidgetView_backGroundColor, (int)Color.Black);
                textColor = attributes.GetColor(Resource.Styleable.StringListWidgetView_textColor, (int)Color.White);
                // The default of 10 is raw pixels, matching the Px unit used when the size is
                // applied in GetTextView.
                textSize = attributes.GetDimensionPixelSize(Resource.Styleable.StringListWidgetView_textSize, 10);
            }
            finally
            {
                // Recycles the attribute array even if a lookup throws.
                attributes.Recycle();
            }
        }

        private void BuildViewStructure()
        {
            // Removes every child first, so repeated assignments never duplicate rows.
            RemoveAllViews();
            foreach (var item in stringList)
            {
                // IndexOf returns the first equal entry, so isLast is true only where an entry's
                // first occurrence is the final slot.
                var isLast = stringList.IndexOf(item) == stringList.Count - 1;
                var wrapper = GetStringWrapperLayout(isLast);
                var text = GetTextView(item.Description);
                wrapper.AddView(text);
                AddView(wrapper);
            }
        }

        private LinearLayout GetStringWrapperLayout(bool isLast)
        {
            var wrapper = new LinearLayout(context);
            wrapper.Orientation = Orientation.Horizontal;

            var layoutParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            // Every wrapper except the last gets a bottom margin equal to padding, so gaps appear
            // only between entries.
            if(!isLast) layoutParams.BottomMargin = padding;
            wrapper.LayoutParameters = layoutParams;
            // Horizontal padding is the full value and vertical padding is half. With 16-pixel
            // padding that is 16 left and right and 8 top and bottom.
            wrapper.SetPadding(padding, padding/2, padding, padding/2);

            // A new GradientDrawable per wrapper, rounded by cornerRadius and filled with
            // backgroundColor.
            var drawable = new GradientDrawable();
            drawable.SetCornerRadius(cornerRadius);
            drawable.SetColor(backgroundColor);
            wrapper.SetBackground(drawable);

            return wrapper;
        }

        private AppCompatTextView GetTextView(string text)
        {
            var textView = new AppCompatTextView(context);

            var textParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            textView.LayoutParameters = textParams;
            textView.Text = text;
            // The Px unit takes textSize as already converted by GetDimensionPixelSize, so it is
            // not scaled a second time.
            textView.SetTextSize(ComplexUnitType.Px, textSize);
            textView.SetTextColor(textColor);
            return textView;
        }

        #endregion

        #region Properties
        public List<NetworkLookupData> StringList
        {
            get => stringList;
            set
            {
                stringList = value;
                // A null list is stored, but the existing children are left as they were.
                if (value != null)
                {
                    BuildViewStructure();
                    this.Invalidate();
                }
            }
        }

        #endregion

    }
}
