/*
 * Button whose background has a fill and a border of its own colours for the normal, pressed and
 * disabled states. The constructors funnel into the defStyle one, which uses the SecondaryButton
 * theme attribute and the button_secondary_default style as fallbacks. LoadAttributes fills this
 * class's colour fields as well as inherited fields such as text, padding and gravity. The three
 * drawable overrides then hand each state's colours, together with the shared corner radius and
 * border width, to drawableFactory.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Core.View;
using AndroidX.Core.Widget;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Implementation for the secondary button
    /// </summary>
    public class SecondaryButton : Button
    {
        /// <summary>
        /// Both values are in pixels and are shared by all three state drawables.
        /// </summary>
        private int cornerRadius;
        private int borderWidth;

        /// <summary>
        /// Each state has its own fill and border colour pair, read in LoadAttributes.
        /// </summary>
        private Color normalFillColor;
        private Color normalBorderColor;

        private Color pressedFillColor;
        private Color pressedBorderColor;

        private Color disabledFillColor;
        private Color disabledBorderColor;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="intpr">The java reference pointer</param>
        /// <param name="handle">the Java.Interop handler</param>
        public SecondaryButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        public SecondaryButton(Context context) : this(context, null)
        {

        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        /// <param name="attributes"></param>
        public SecondaryButton(Context context, IAttributeSet attributes) : this (context, attributes, Resource.Attribute.SecondaryButton)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        /// <param name="attributes"></param>
        /// <param name="defStyle"></param>
        public SecondaryButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            // Attributes load first because the drawable overrides and the text view read the
            // fields it sets.
            LoadAttributes(context, attributes, defStyle);
            SetBackgrounds();

            // The text read from the attributes is placed in a child text view. It is null if
            // android:text was not given.
            AddView(GetTextView(context, this.text));
        }  

        /// <summary>
        /// Loads the attributes
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attrs"></param>
        /// <param name="defStyle"></param>
        private void LoadAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            // Values resolve from the XML attributes first, then the theme's defStyle attribute,
            // then the button_secondary_default style.
            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.SecondaryButton, defStyle, Resource.Style.button_secondary_default);

            // The finally block recycles the typed array even if a read throws.
            try
            {
                this.factoryName = attributes.GetString(Resource.Styleable.SecondaryButton_button_viewFactoryName);
                // Padding, border width, corner radius and text size are pixel sizes and default
                // to 0.
                this.paddingLeft = attributes.GetDimensionPixelSize(Resource.Styleable.SecondaryButton_android_paddingLeft, 0);
                this.paddingRight = attributes.GetDimensionPixelSize(Resource.Styleable.SecondaryButton_android_paddingRight, 0);
                // The raw gravity int is cast to GravityFlags; a missing value gives 0, which
                // means no flags.
                this.gravity = (GravityFlags)attributes.GetInt(Resource.Styleable.SecondaryButton_android_gravity, 0);
                this.borderWidth = attributes.GetDimensionPixelSize(Resource.Styleable.SecondaryButton_button_borderWidth, 0);
                this.cornerRadius = attributes.GetDimensionPixelSize(Resource.Styleable.SecondaryButton_button_cornerRadius, 0);

                this.textSize = attributes.GetDimensionPixelSize(Resource.Styleable.SecondaryButton_android_textSize, 0);
                this.text = attributes.GetString(Resource.Styleable.SecondaryButton_android_text);

                // Every colour, including the text colours, falls back to black when its attribute
                // is absent.
                this.normalFillColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_normalFillColor, (int)Color.Black);
                this.normalBorderColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_normalBorderColor, (int)Color.Black);
                this.normalTextColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_normalTextColor, (int)Color.Black);

                this.pressedFillColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_pressedFillColor, (int)Color.Black);
                this.pressedBorderColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_pressedBorderColor, (int)Color.Black);
                this.pressedTextColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_pressedTextColor, (int)Color.Black);

                this.disabledFillColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_disabledFillColor, (int)Color.Black);
                this.disabledBorderColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_disabledBorderColor, (int)Color.Black);
                this.disabledTextColor = attributes.GetColor(Resource.Styleable.SecondaryButton_button_disabledTextColor, (int)Color.Black);
            }
            finally
            {
                attributes.Recycle();
            }

            // Only left and right padding come from the attributes; top and bottom keep the view's
            // current padding.
            SetPadding(paddingLeft, PaddingTop, paddingRight, PaddingBottom);

            this.SetGravity(gravity);
        }

        /// <summary>
        /// Gets the drawable for a normal style button.
        /// </summary>
        /// <returns>A drawable.</returns>
        protected override Drawable GetNormalDrawable()
        {
            // Normal state: fill and border colours with the shared radius and border width.
            return drawableFactory.GetSecondaryNormalDrawable(normalFillColor, cornerRadius, normalBorderColor, borderWidth);
        }

        /// <summary>
        /// Gets the drawable for a pressed style button.
        /// </summary>
        /// <returns>A drawable.</returns>
        protected override Drawable GetPressedDrawable()
        {
            // Pressed state: the same geometry as normal, with the pressed colours.
            return drawableFactory.GetSecondaryPressedDrawable(pressedFillColor, cornerRadius, pressedBorderColor, borderWidth);
        }

        /// <summary>
        /// Gets the drawable for a disabled style button.
        /// </summary>
        /// <returns>A drawable.</returns>
        protected override Drawable GetDisabledDrawable()
        {
            // Disabled state: the same geometry, with the disabled colours.
            return drawableFactory.GetSecondaryDisabledDrawable(disabledFillColor, cornerRadius, disabledBorderColor, borderWidth);
        }
    }
}
