/*
 * Builds the shared parts of a Material-style input row: a title label, and a TextInputEditText
 * nested inside a TextInputLayout. Each part is styled from XML attributes, with colors from the
 * theme for the focused, normal, secondary and error states. The constructor reads attributes
 * first and only then creates the views, because creation needs the style ids, the colors and the
 * fill flag. Subclasses decide how these views are added to this vertical layout, and they call
 * SetFocusedStyle from their own focus handlers. The Text property mirrors the edit text, and the
 * widget's TextChanged event is raised only for edits made while the field has focus.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using Orientation = Android.Widget.Orientation;

namespace MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets
{
    /// <summary>
    /// The base class for the different Material Input Widgets throughout the app.
    /// </summary>
    public abstract class AbstractTextInputLayoutWidgetView : LinearLayout
    {
        /*
         * Local Variables
         */

        #region Local Variables

        protected TextInputLayout TextInputLayout;
        protected TextInputEditText TextInputEditText;
        protected TextView LabelTextView;
        /// <summary>
        /// Style resource ids read in GetAttributes. They are applied as theme overlays when the
        /// child views are created.
        /// </summary>
        private int mInputTextLayoutStyle, mInputEditTextStyle, mTitleTextViewStyle;

        protected Color FocusedColor;
        protected Color NormalColor;
        protected Color SecondaryTextColor;
        protected Color ErrorColor;

        /// <summary>
        /// Fallback style passed to ObtainStyledAttributes. The base constructor reads it, so a
        /// subclass override is used before that subclass's constructor body has run.
        /// </summary>
        protected virtual int DefaultStyle
        {
            get { return Resource.Style.BaseTextInputLayoutWidget; }
        }

        private bool mHasFocus = false;

        private string mTitleText = string.Empty;
        private string mHintText = string.Empty;
        private string mErrorText = string.Empty;
        /// <summary>
        /// Field initializers run before any constructor body, so CreateTextInputEditText copies
        /// these empty strings. Later values reach the views through the property setters.
        /// </summary>
        private string mText = string.Empty;

        private bool _enableFill = false;
        private TextInputEditText _editText;

        #endregion

        /*
         * Lifetime
         */

        #region Lifetime

        protected AbstractTextInputLayoutWidgetView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected AbstractTextInputLayoutWidgetView(Context context) : this(context, null) { }
        protected AbstractTextInputLayoutWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.materialDesignInputStyle) { }
        /// <summary>
        /// GetAttributes must run before CreateViews, because the label color, the overlay styles
        /// and EnableFill are all set there.
        /// </summary>
        protected AbstractTextInputLayoutWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Orientation = Orientation.Vertical;
            GetAttributes(context, attrs, defStyle);
            CreateViews();
        }

        /// <summary>
        /// Gets and stores the layouts and styles from the Attribute set.
        /// These styles can be overriden in sub classes.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attrs"></param>
        /// <param name="defStyle"></param>
        private void GetAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            // Values come first from the XML attributes, then from the theme style named by
            // defStyle, then from DefaultStyle. When none of these sets an entry, each
            // GetResourceId call falls back to the style passed to it.
            TypedArray attrArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.StaticTextInputLayoutWidgetView, defStyle, DefaultStyle);
            mInputTextLayoutStyle = attrArray.GetResourceId(Resource.Styleable.StaticTextInputLayoutWidgetView_InputTextLayoutStyle, Resource.Style.TextInputLayoutStyle);
            mInputEditTextStyle = attrArray.GetResourceId(Resource.Styleable.StaticTextInputLayoutWidgetView_InputEditTextStyle, Resource.Style.TextInputEditTextStyle);
            mTitleTextViewStyle = attrArray.GetResourceId(Resource.Styleable.StaticTextInputLayoutWidgetView_InputTitleTextViewStyle, Resource.Style.InputWrapperInputTitleTextViewStyle);
            _enableFill = attrArray.GetBoolean(Resource.Styleable.StaticTextInputLayoutWidgetView_InputTextLayout_EnableFill, false);
            // Recycle hands the TypedArray back, so it must not be read after this line. That is
            // why every value is copied into a field first.
            attrArray.Recycle();

            // Colors are resolved against the input layout style laid over this widget's context,
            // so one style can change them for this widget alone. Focused uses colorPrimary, and
            // normal uses colorControlActivated.
            ContextThemeWrapper themeWrapper = new ContextThemeWrapper(Context, mInputTextLayoutStyle);
            FocusedColor = GetColorFromContext(themeWrapper, Resource.Attribute.colorPrimary);
            SecondaryTextColor = GetColorFromContext(themeWrapper, Android.Resource.Attribute.TextColorSecondary);
            NormalColor = GetColorFromContext(themeWrapper, Resource.Attribute.colorControlActivated);
            ErrorColor = GetColorFromContext(themeWrapper, Resource.Attribute.colorError);
        }

        /// <summary>
        /// Gets a color from an attribute in the context theme.
        /// </summary>
        /// <param name="context">The Context object</param>
        /// <param name="attribute">The attribute Id</param>
        /// <returns>The Color object retrieved from the attribute</returns>
        protected Color GetColorFromContext(Context context, int attribute)
        {
            TypedValue typedValue = new TypedValue();
            // Passing true follows references, so an attribute that points at a color resource
            // leaves the final color value in Data.
            context.Theme.ResolveAttribute(attribute, typedValue, true);
            return new Color(typedValue.Data);
        }

        private void CreateViews()
        {
            // The edit text is built last because it is added into the layout passed to it. None
            // of the three views is added to this widget here; the subclasses do that.
            LabelTextView = CreateTitleLabel();
            TextInputLayout = CreateTextInputLayout();
            TextInputEditText = CreateTextInputEditText(TextInputLayout);
            // With the floating hint turned off, the hint set on the edit text shows as a plain
            // placeholder and the title label serves as the caption.
            TextInputLayout.HintEnabled = false;
        }

        #endregion

        /*
         * TextInputWrapper
         */

        #region TextInputLayout

        protected TextInputLayout CreateTextInputLayout()
        {
            // Wrapping Context in a ContextThemeWrapper applies the style as a theme overlay, so
            // the attributes in it reach the new TextInputLayout.
            TextInputLayout textInputLayout = new TextInputLayout(new ContextThemeWrapper(Context, mInputTextLayoutStyle));
            textInputLayout.SetErrorTextAppearance(Resource.Style.ValidationErrorTextAppearance);

            // The height follows EnableFill: MatchParent when filling, otherwise WrapContent.
            LayoutParams layoutParams = new LayoutParams(ViewGroup.LayoutParams.MatchParent, HeightParamsFillValue);
            textInputLayout.LayoutParameters = layoutParams;
            textInputLayout.SetPadding(0, 0, 0, 0);

            return textInputLayout;
        }

        protected void SetFocusedStyle(bool focused)
        {
            mHasFocus = focused;

            // While an error is shown, the tint and the label color are left alone so the error
            // colors stay until ErrorText is cleared. The focus flag above is still recorded.
            if (!TextInputLayout.ErrorEnabled)
            {
                // When focused, the underline tint and the label use FocusedColor. When unfocused,
                // the underline uses NormalColor and the label goes back to the secondary text
                // color set in CreateTitleLabel.
                if (focused)
                {
                    ((AppCompatEditText)EditText).SupportBackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(FocusedColor);
                    TitleLabel.SetTextColor(FocusedColor);
                }
                else
                {
                    ((AppCompatEditText)EditText).SupportBackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(NormalColor);
                    TitleLabel.SetTextColor(SecondaryTextColor);
                }
            }
        }

        private void OnEditTextFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // OnUserChangedText is attached only while the edit text has focus. The Text setter
            // writes to the edit text only when it is unfocused, so programmatic text never raises
            // TextChanged.
            if (e.HasFocus)
            {
                EditText.TextChanged += OnUserChangedText;
            }
            else
            {
                EditText.TextChanged -= OnUserChangedText;
            }
        }

        private void OnUserChangedText(object sender, TextChangedEventArgs e)
        {
            // Stores the typed text without writing it back, since the Text setter skips the edit
            // text while it has focus.
            Text = EditText.Text;
            RaiseTextChanged(EditText.Text);
        }

        /// <summary>
        /// Raised with the new text for user edits only; OnEditTextFocusChange controls when it can
        /// fire.
        /// </summary>
        public event EventHandler<InputTextChangedEventArgs> TextChanged;

        private void RaiseTextChanged(string text)
        {
            TextChanged?.Invoke(this, new InputTextChangedEventArgs(text));
        }

        #endregion

        /*
         * EditText
         */

        #region EditText

        protected TextInputEditText CreateTextInputEditText(TextInputLayout wrapper)
        {
            // Base height from a dimension resource, used unless EnableFill replaces it with
            // MatchParent below.
            int heightParams = (int)Resources.GetDimension(Resource.Dimension.TextInputHeightParams);
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, heightParams, FillValue);
            int horizontalMargin = Context.Resources.GetDimensionPixelSize(Resource.Dimension.UIFramework_MaterialDesignTextInputEditText_Margin);

            _editText = new TextInputEditText(new ContextThemeWrapper(wrapper.Context, mInputEditTextStyle));

            // In fill mode the edit text takes MatchParent height with weight 1 and top gravity,
            // so typed text starts at the top of a tall box.
            if (EnableFill)
            {
                heightParams = HeightParamsFillValue;
                _editText.Gravity = GravityFlags.Top;
            }

            layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, heightParams, FillValue);
            // Negative horizontal margins pull the edit text outward on both sides. With an 8 px
            // margin, it extends 8 px past each edge of the wrapper.
            layoutParams.SetMargins(-horizontalMargin, 0, -horizontalMargin, 0);
            // The size is read in pixels and applied with the Px unit, so density scaling is not
            // applied a second time.
            _editText.SetTextSize(ComplexUnitType.Px, Context.Resources.GetDimensionPixelSize(Resource.Dimension.UIFramework_MaterialDesignTextInputEditText_TextSize));
            _editText.LayoutParameters = layoutParams;

            wrapper.AddView(_editText);
            // Copies the current Text and HintText into the new view. The focus handler attached
            // next drives OnEditTextFocusChange.
            _editText.Text = Text;
            _editText.Hint = HintText;
            _editText.FocusChange += OnEditTextFocusChange;

            return _editText;
        }

        #endregion

        /*
         * Extra Widgets
         */

        #region extra widgets

        protected TextView CreateTitleLabel()
        {
            // The label takes its style from the overlay. Its color is set explicitly to match the
            // unfocused state used by SetFocusedStyle.
            var titleLabel = new TextView(new ContextThemeWrapper(Context, mTitleTextViewStyle));
            titleLabel.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            titleLabel.Text = TitleText;
            titleLabel.SetTextColor(SecondaryTextColor);

            return titleLabel;
        }
        #endregion

        /*
         * Properties
         */

        #region Properties

        public TextInputLayout TextInputWrapper { get { return TextInputLayout; } }
        public TextInputEditText EditText { get { return TextInputEditText; } }
        public TextView TitleLabel { get { return LabelTextView; } }

        public string TitleText
        {
            get { return mTitleText; }
            set
            {
                mTitleText = value;
                // Guarded, so a set made while the label does not exist only stores the value.
                if (TitleLabel != null)
                    TitleLabel.Text = mTitleText;
            }
        }

        public string HintText
        {
            get { return mHintText; }
            set
            {
                mHintText = value;
                if (EditText != null)
                    EditText.Hint = mHintText;
            }
        }

        public string ErrorText
        {
            get { return mErrorText; }
            set
            {
                mErrorText = value;
                if (TextInputLayout != null)
                {
                    // Null or empty clears the message and turns the error state off, which lets
                    // SetFocusedStyle apply its tint again.
                    if (string.IsNullOrEmpty(mErrorText))
                    {
                        TextInputLayout.Error = null;
                        TextInputLayout.ErrorEnabled = false;
                    }
                    else
                    {
                        TextInputLayout.Error = mErrorText;
                    }
                }
            }
        }


        public string Text
        {
            get { return mText; }
            set
            {
                mText = value;
                // The value is pushed to the edit text only when it lacks focus, so a set during
                // typing does not replace the text being edited. The stored value is updated
                // either way.
                if (EditText != null && !EditText.HasFocus)
                    EditText.Text = mText;
            }
        }

        #endregion

        /// <summary>
        /// Set from the InputTextLayout_EnableFill attribute in GetAttributes; false when the
        /// attribute is absent.
        /// </summary>
        public bool EnableFill { get => _enableFill; private set => _enableFill = value; }

        private int HeightParamsFillValue => EnableFill ? ViewGroup.LayoutParams.MatchParent : ViewGroup.LayoutParams.WrapContent;
        /// <summary>
        /// Layout weight for the edit text: 1 lets it take the remaining height in its parent, and
        /// 0 keeps its own height.
        /// </summary>
        private float FillValue => EnableFill ? 1 : 0;
    }

    /// <summary>
    /// Carries the text of a user edit for the TextChanged event.
    /// </summary>
    public class InputTextChangedEventArgs : EventArgs
    {
        public InputTextChangedEventArgs(string newText)
        {
            Text = newText;
        }

        public string Text { get; private set; }
    }
}
