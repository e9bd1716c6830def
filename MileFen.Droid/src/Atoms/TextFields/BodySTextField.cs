/*
 * Fixes a text field to the BodyS preset. Every constructor reaches the base Initialize, which
 * calls ApplyStyle, and ApplyStyle assigns each value of TextFieldStyles.BodySTextFieldStyle to a
 * base property whose setter applies it to the view.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.TextFields;

namespace MileFen.Droid.Source.Atoms.TextFields
{
    /// <summary>
    /// Text field with the BodyS text style.
    /// </summary>
    public class BodySTextField : BaseTextField
    {
        public BodySTextField(Context context) : base(context) { }
        protected BodySTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public BodySTextField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public BodySTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Invoked inside the base constructor. Because both TextSize and
        /// LineHeightScaleForTextSize recompute line spacing, the spacing ends up matching the
        /// preset's size and scale.
        /// </summary>
        public override void ApplyStyle()
        {
            FontStyle = TextFieldStyles.BodySTextFieldStyle.FontStyle;
            TextSize = TextFieldStyles.BodySTextFieldStyle.TextSize;
            LineHeightScaleForTextSize = TextFieldStyles.BodySTextFieldStyle.LineHeightScaleForTextSize;
            Kerning = TextFieldStyles.BodySTextFieldStyle.Kerning;
            TextTintColor = TextFieldStyles.BodySTextFieldStyle.TextColor;
            HtmlLinkTextColor = TextFieldStyles.BodySTextFieldStyle.HtmlLinkTextColor;
        }
    }
}
