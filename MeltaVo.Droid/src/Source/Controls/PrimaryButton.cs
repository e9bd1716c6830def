/*
 * Builds a filled button from styled attributes. The constructor loads colours, paddings, gravity,
 * corner radius, text and text size, then builds the state backgrounds, and finally adds the text
 * view. The three drawable overrides pass the fill colour of their state and the shared corner
 * radius to the drawable factory. For that reason the attributes must be loaded before
 * SetBackgrounds runs.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Filled button without border. It reads the same button attribute set as SecondaryButton
    /// (factory name, paddings, text, fill and text colours); border attributes are not used.
    /// </summary>
    public class PrimaryButton : Button
    {
        private int cornerRadius;
        private Color normalFillColor;
        private Color pressedFillColor;
        private Color disabledFillColor;

        public PrimaryButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public PrimaryButton(Context context) : this(context, null) { }

        /// <summary>
        /// Without an explicit style, the ProceedButtonTextStyle attribute serves as the default
        /// style.
        /// </summary>
        public PrimaryButton(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.ProceedButtonTextStyle) { }

        public PrimaryButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            LoadAttributes(context, attributes, defStyle);
            SetBackgrounds();

            AddView(GetTextView(context, this.text));
        }

        private void LoadAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            // Attributes are read through the SecondaryButton styleable, with defStyle as the
            // default style attribute and no default style resource, so both button kinds share
            // one attribute set.
            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.SecondaryButton, defStyle, 0);
            try
            {
                this.factoryName = attributes.GetString(Resource.Styleable.SecondaryButton_button_viewFactoryName);
                this.paddingLeft = attributes.GetDimensionPixelSize(Resource.Styleable.SecondaryButton_android_paddingLeft, 0);
                this.paddingRight = attributes.GetDimensionPixelSize(Resource.Styleable.SecondaryButton_android_paddingRight, 0);
                // A missing gravity reads as 0, which is GravityFlags.NoGravity.
                this.gravity = (GravityFlags)attributes.GetInt(Resource.Styleable.SecondaryButton_android_gravity, 0);
                this.cornerRadius = attributes.GetDimensionPixelSize(Resource.Styleable.SecondaryButton_button_cornerRadius, 0);
                this.textSize = attributes.GetDimensionPixelSize(Resource.Styleable.SecondaryButton_android_textSize, 0);
                this.text = attributes.GetString(Resource.Styleable.SecondaryButton_android_text);

                // Unset colours fall back to a black fill with white text for the normal and
                // pressed states, and a gray fill with white text when disabled.
                this.normalFillColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_normalFillColor, (int)Color.Black);
                this.normalTextColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_normalTextColor, (int)Color.White);
                this.pressedFillColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_pressedFillColor, (int)Color.Black);
                this.pressedTextColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_pressedTextColor, (int)Color.White);
                this.disabledFillColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_disabledFillColor, (int)Color.Gray);
                this.disabledTextColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_disabledTextColor, (int)Color.White);
            }
            finally
            {
                // Recycling in finally releases the typed array even when a read throws.
                attributes.Recycle();
            }

            // Only the horizontal paddings come from the attributes; top and bottom keep their
            // current values.
            SetPadding(paddingLeft, PaddingTop, paddingRight, PaddingBottom);
            this.SetGravity(gravity);
        }

        protected override Drawable GetNormalDrawable()
        {
            // Each state drawable gets a radius of 0 when the corner attribute is unset.
            return drawableFactory.GetPrimaryNormalDrawable(normalFillColor, cornerRadius);
        }

        protected override Drawable GetPressedDrawable()
        {
            return drawableFactory.GetPrimaryPressedDrawable(pressedFillColor, cornerRadius);
        }

        protected override Drawable GetDisabledDrawable()
        {
            return drawableFactory.GetPrimaryDisabledDrawable(disabledFillColor, cornerRadius);
        }
    }
}
