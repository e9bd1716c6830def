/*
 * Fixes a text field to the TitleS preset. Each constructor reaches the base Initialize, which
 * calls ApplyStyle, and ApplyStyle copies every value of TextFieldStyles.TitleSTextFieldStyle into
 * the base properties so their setters push them to the view.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.TextFields;

namespace MileFen.Droid.Source.Atoms.TextFields
{
    /// <summary>
    /// Text field with the TitleS text style.
    /// </summary>
    public class TitleSTextField : BaseTextField
    {
        public TitleSTextField(Context context) : base(context) { }
        protected TitleSTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TitleSTextField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public TitleSTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Invoked inside the base constructor. Since both TextSize and LineHeightScaleForTextSize
        /// recompute line spacing, the spacing ends up matching the preset's size and scale.
        /// </summary>
        public override void ApplyStyle()
        {
            FontStyle = TextFieldStyles.TitleSTextFieldStyle.FontStyle;
            TextSize = TextFieldStyles.TitleSTextFieldStyle.TextSize;
            LineHeightScaleForTextSize = TextFieldStyles.TitleSTextFieldStyle.LineHeightScaleForTextSize;
            Kerning = TextFieldStyles.TitleSTextFieldStyle.Kerning;
            TextTintColor = TextFieldStyles.TitleSTextFieldStyle.TextColor;
            HtmlLinkTextColor = TextFieldStyles.TitleSTextFieldStyle.HtmlLinkTextColor;
        }
    }
}
