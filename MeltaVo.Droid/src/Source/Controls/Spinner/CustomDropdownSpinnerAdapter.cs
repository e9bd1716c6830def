/*
 * Feeds a spinner with string items and styles both its closed view and its dropdown rows from one
 * theme style. LoadAttributes reads colors, pixel sizes and a factory name from the style. The
 * constructor and ApplyStyle then resolve a drawable factory from that name, and every background
 * comes from that factory, including the selectors built by GetSelector. GetView and
 * GetDropDownView both inflate the same item layout, which holds two text views; each shows one
 * and hides the other. The caller reports the chosen row through SpinnerItemSelected so
 * GetDropDownView can style it differently.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MeltaVo.Droid.Source.Controls.DrawableFactory;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Controls.Spinner
{
    public class CustomDropdownSpinnerAdapter : ArrayAdapter<string>
    {
        #region Fields

        /// <summary>
        /// Position of the selected row; -1 matches no position, so every dropdown row uses the
        /// expanded (unselected) style until SpinnerItemSelected is called.
        /// </summary>
        private int mSelectedItem = -1;
        private Color mBackgroundColor;
        private Color mPressedBackgroundColor;
        private Color mBorderColor;
        /// <summary>
        /// Widths, radius and sizes below are pixel values from GetDimensionPixelSize; text sizes
        /// are later applied with ComplexUnitType.Px.
        /// </summary>
        private int mBorderWidth;
        private int mCornerRadius;

        private Color mIconColor;
        private int mIconPadding;
        private int mIconSize;

        private Color mTextColor;
        private float mTextSize;

        private Color mDropdownBackgroundColor;
        private Color mDropdownBorderColor;
        private int mDropdownBorderWidth;

        private float mExpandedItemTextSize;
        private Color mExpandedItemTextColor;
        private Color mExpandedItemBackgroundColor;
        private Color mExpandedItemPressedBackgroundColor;

        private float mSelectedItemTextSize;
        private Color mSelectedItemTextColor;
        private Color mSelectedItemBackgroundColor;
        private Color mSelectedItemPressedBackgroundColor;

        public event System.EventHandler StyleChanged;

        /// <summary>
        /// Style attribute last loaded; ApplyStyle compares against it to skip reloading the same
        /// style.
        /// </summary>
        private int mCurrentStyle = 0;

        /// <summary>
        /// Set by LoadAttributes and handed to DrawableFactoryResolver, so it must be refreshed
        /// before mDrawableFactory is resolved again.
        /// </summary>
        private string mFactoryName;
        private IDrawableFactory mDrawableFactory;

        #endregion

        public CustomDropdownSpinnerAdapter(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            // Use this constructor when disposing
        }

        /// <summary>
        /// Converts the list to an array and uses the default spinnerStyle theme attribute.
        /// </summary>
        public CustomDropdownSpinnerAdapter(Context context, List<string> values) : this(context, values.ToArray())
        {
        }

        public CustomDropdownSpinnerAdapter(Context context, string[] values) : this(context, values, Resource.Attribute.spinnerStyle)
        {
        }

        public CustomDropdownSpinnerAdapter(Context context, string[] values, int styleResourceInt) : base(context, Resource.Layout.list_item_spinner, Resource.Id.spinner_text, values)
        {
            mCurrentStyle = styleResourceInt;
            // Attributes load first because the factory is resolved from the mFactoryName they
            // set.
            LoadAttributes(context, styleResourceInt);
            mDrawableFactory =
                DrawableFactoryResolver.ResolveDrawableFactory(mFactoryName);
        }

        /// <summary>
        /// Only records the position; rows already on screen keep their styling until
        /// GetDropDownView builds them again.
        /// </summary>
        public void SpinnerItemSelected(int selectedPosition)
        {
            mSelectedItem = selectedPosition;
        }

        private void RaiseStyleChanged()
        {
            StyleChanged?.Invoke(this, System.EventArgs.Empty);
        }

        public void ApplyStyle(int styleResourceInt)
        {
            // Passing the current style does nothing and raises no StyleChanged. Otherwise the
            // values reload and the factory is resolved again from the new name. Only then are
            // listeners told, so they read the new drawables.
            if (styleResourceInt != mCurrentStyle) {
                mCurrentStyle = styleResourceInt;
                LoadAttributes(Context, styleResourceInt);
                mDrawableFactory =
                    DrawableFactoryResolver.ResolveDrawableFactory(mFactoryName);
                RaiseStyleChanged();
            }
        }

        private void LoadAttributes(Context context, int defStyle)
        {
            // No attribute set is passed, so values come from the style that the defStyle theme
            // attribute points to, or from CustomDropdownSpinner_Default_Style when the theme has
            // none. The literal second arguments below apply only when neither defines the
            // attribute.
            var a = context.ObtainStyledAttributes(null, Resource.Styleable.CustomDropdownSpinner, defStyle, Resource.Style.CustomDropdownSpinner_Default_Style);

            try
            {
                mFactoryName = a.GetString(Resource.Styleable.CustomDropdownSpinner_factoryName);

                mBackgroundColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_android_background, (int)Color.White);
                mPressedBackgroundColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_pressedBackground, (int)Color.Gray);
                mBorderColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_borderColor, (int)Color.Black);
                mBorderWidth = a.GetDimensionPixelSize(Resource.Styleable.CustomDropdownSpinner_borderWidth, 0);

                mDropdownBackgroundColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_dropdownBackgroundColor, (int)Color.White);
                mDropdownBorderColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_dropdownBorderColor, (int)Color.Black);
                mDropdownBorderWidth = a.GetDimensionPixelSize(Resource.Styleable.CustomDropdownSpinner_dropdownBorderWidth, 0);

                mIconColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_iconColor, (int)Color.Black);

                mTextColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_textColor, (int)Color.Black);

                mIconPadding = a.GetDimensionPixelSize(Resource.Styleable.CustomDropdownSpinner_iconPadding, 10);
                mIconSize = a.GetDimensionPixelSize(Resource.Styleable.CustomDropdownSpinner_iconSize, 10);
                mTextSize = a.GetDimensionPixelSize(Resource.Styleable.CustomDropdownSpinner_android_textSize, 18);
                mCornerRadius = a.GetDimensionPixelSize(Resource.Styleable.CustomDropdownSpinner_cornerRadius, 0);

                mExpandedItemTextSize = a.GetDimensionPixelSize(Resource.Styleable.CustomDropdownSpinner_expandedItemTextSize, 18);
                mExpandedItemTextColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_expandedItemTextColor, (int)Color.Black);
                mExpandedItemBackgroundColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_expandedItemBackground, (int)Color.White);
                mExpandedItemPressedBackgroundColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_expandedItemPressedBackground, (int)Color.Gray);

                mSelectedItemTextSize = a.GetDimensionPixelSize(Resource.Styleable.CustomDropdownSpinner_selectedItemTextSize, 18);
                mSelectedItemTextColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_selectedItemTextColor, (int)Color.White);
                mSelectedItemBackgroundColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_selectedItemBackground, (int)Color.Black);
                mSelectedItemPressedBackgroundColor = a.GetColor(Resource.Styleable.CustomDropdownSpinner_selectedItemPressedBackground, (int)Color.Gray);
            }
            finally
            {
                // Recycled in finally so the TypedArray is returned even if a read throws.
                a.Recycle();
            }
        }

        public Drawable GetDropdownBackground()
        {
            var normalDrawable = mDrawableFactory.GetSpinnerDropdownBackgroundDrawable(mDropdownBackgroundColor, mCornerRadius,
                mDropdownBorderColor, mDropdownBorderWidth);
            return normalDrawable;
        }

        public Drawable GetSpinnerBackground()
        {
            var normalDrawable = mDrawableFactory.GetSpinnerBackgroundDrawable(mBackgroundColor, mCornerRadius,
                mBorderColor, mBorderWidth);
            var pressedDrawable = mDrawableFactory.GetSpinnerBackgroundDrawable(mPressedBackgroundColor, mCornerRadius,
                mBorderColor, mBorderWidth);

            // The normal drawable also serves as the disabled look, so only the pressed-like
            // states change appearance.
            return GetSelector(normalDrawable, pressedDrawable, normalDrawable);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The closed spinner reuses the dropdown row inflation. The row's spinner_text is then
            // hidden, and its text is copied into spinner_selected_text, which gets the
            // closed-view styling.
            var view = base.GetDropDownView(position, convertView, parent); // This method is necessary so that the style of the selected item equals
            // the remaining options.
            var iconDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.filter_drop_down_indicator);
            // Built on each call, so the indicator icon picks up the current icon size, color and
            // padding.
            var spinnerItemDrawable = mDrawableFactory.GetSpinnerItemDrawable(iconDrawable, Context.Resources,
                mIconSize, mIconColor, mIconPadding);
            var dropDownView = FindDropDownView(view);

            if (dropDownView != null)
            {
                // Set explicitly because a recycled view may arrive from GetDropDownView with the
                // other text view visible.
                dropDownView.Visibility = ViewStates.Gone;
                var spinnerTextView = FindSpinnerView(view);
                if (spinnerTextView != null)
                {
                    spinnerTextView.SetTextSize(ComplexUnitType.Px, mTextSize);
                    spinnerTextView.SetTextColor(mTextColor);
                    spinnerTextView.Text = dropDownView.Text;

                    SetBackgroundWhileKeepingOriginalPadding(spinnerTextView, spinnerItemDrawable);
                }
            }
            return view;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetDropDownView(position, convertView, parent);

            parent.SetClipChildren(true); // Fixes display issues with nougat

            var spinnerTextView = FindSpinnerView(view);
            if (spinnerTextView != null)
            {
                // Both visibilities are set on each call because convertView may come from GetView
                // with the opposite text view shown.
                spinnerTextView.Visibility = ViewStates.Gone;
            }

            var dropDownView = FindDropDownView(view);
            if (dropDownView != null)
            {
                dropDownView.Visibility = ViewStates.Visible;

                // Example: after SpinnerItemSelected(2), row 2 gets the selected colors and text
                // size and every other row gets the expanded ones.
                if (position == mSelectedItem)
                {
                    SetItemSelectedLayout(dropDownView, position);
                }
                else
                {
                    SetItemUnselectedLayout(dropDownView, position);
                }
            }

            return view;
        }

        private void SetItemSelectedLayout(AppCompatTextView view, int position)
        {
            view.SetTextSize(ComplexUnitType.Px, mSelectedItemTextSize);
            view.SetTextColor(mSelectedItemTextColor);

            var background = GetDropdownItemBackground(position, mSelectedItemBackgroundColor, mSelectedItemPressedBackgroundColor);

            SetBackgroundWhileKeepingOriginalPadding(view, background);
        }

        private void SetItemUnselectedLayout(AppCompatTextView view, int position)
        {
            view.SetTextSize(ComplexUnitType.Px, mExpandedItemTextSize);
            view.SetTextColor(mExpandedItemTextColor);

            var background = GetDropdownItemBackground(position, mExpandedItemBackgroundColor, mExpandedItemPressedBackgroundColor);

            SetBackgroundWhileKeepingOriginalPadding(view, background);
        }

        /// <summary>
        /// Assigning a background can replace the view's padding with the drawable's own, so the
        /// four values are captured first and put back afterwards.
        /// </summary>
        private void SetBackgroundWhileKeepingOriginalPadding(View view, Drawable drawable)
        {
            var left = view.PaddingLeft;
            var right = view.PaddingRight;
            var top = view.PaddingTop;
            var bottom = view.PaddingBottom;
            view.Background = drawable;
            view.SetPadding(left, top, right, bottom);
        }

        private Drawable GetDropdownItemBackground(int position, Color normalColor, Color pressedColor)
        {
            // Only the first and last rows get rounded corners, so the list reads as one rounded
            // shape. With Count 4, row 0 is Top, row 3 is Bottom, and rows 1 and 2 are None. With
            // a single row, position 0 matches first and gets Top.
            var position2 = position == 0 ?
                CornerRadiusPostion.Top :
                (position == (Count - 1) ?
                    CornerRadiusPostion.Bottom :
                    CornerRadiusPostion.None);

            var normalDrawable = mDrawableFactory.GetSpinnerDropdownItemDrawable(normalColor, mCornerRadius,
                position2, mDropdownBorderWidth);
            var pressedDrawable = mDrawableFactory.GetSpinnerDropdownItemDrawable(pressedColor, mCornerRadius,
                position2, mDropdownBorderWidth);

            return GetSelector(normalDrawable, pressedDrawable, normalDrawable);
        }

        /// <summary>
        /// StateListDrawable uses the first entry whose states match, so the order decides the
        /// result: disabled and idle first, then enabled and idle, then any pressed, focused,
        /// selected or activated state. An enabled view that is only selected or activated still
        /// matches the second entry and shows normal.
        /// </summary>
        private StateListDrawable GetSelector(Drawable normal, Drawable pressed, Drawable disabled)
        {
            var sld = new StateListDrawable();

            // This is the only way that the buttons are disabled properly.
            sld.AddState(new int[] { -global::Android.Resource.Attribute.StatePressed,
                                     -global::Android.Resource.Attribute.StateFocused, -global::Android.Resource.Attribute.StateEnabled }, disabled);

            // StatePressed has to be in a negative state.
            sld.AddState(new int[] { -global::Android.Resource.Attribute.StatePressed,
                -global::Android.Resource.Attribute.StateFocused, global::Android.Resource.Attribute.StateEnabled }, normal);

            sld.AddState(new int[] { global::Android.Resource.Attribute.StatePressed }, pressed);
            sld.AddState(new int[] { global::Android.Resource.Attribute.StateFocused }, pressed);
            sld.AddState(new int[] { global::Android.Resource.Attribute.StateSelected }, pressed);
            sld.AddState(new int[] { global::Android.Resource.Attribute.StateActivated }, pressed);

            return sld;
        }

        /// <summary>
        /// Finds the text view the closed spinner shows; null when the view is null or lacks that
        /// id.
        /// </summary>
        private AppCompatTextView FindSpinnerView(View view)
        {
            return view?.FindViewById<AppCompatTextView>(Resource.Id.spinner_selected_text);
        }

        /// <summary>
        /// Finds the text view used for dropdown rows, which is also the text source for GetView.
        /// </summary>
        private AppCompatTextView FindDropDownView(View view)
        {
            return view?.FindViewById<AppCompatTextView>(Resource.Id.spinner_text);
        }
    }
}
