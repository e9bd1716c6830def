/*
 * Fixes a text field to the TitleM preset. Every constructor chains to the base Initialize, which
 * calls ApplyStyle, and ApplyStyle assigns each value of TextFieldStyles.TitleMTextFieldStyle to a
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
    /// Text field with the TitleM text style.
    /// </summary>
    public class TitleMTextField : BaseTextField
    {
        public TitleMTextField(Context context) : base(context) { }
        protected TitleMTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TitleMTextField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public TitleMTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Called from the base constructor. The TextSize setter and the LineHeightScaleForTextSize
        /// setter each recompute line spacing, so the final spacing uses both of the preset's
        /// values.
        /// </summary>
        public override void ApplyStyle()
        {
            FontStyle = TextFieldStyles.TitleMTextFieldStyle.FontStyle;
            TextSize = TextFieldStyles.TitleMTextFieldStyle.TextSize;
            LineHeightScaleForTextSize = TextFieldStyles.TitleMTextFieldStyle.LineHeightScaleForTextSize;
            Kerning = TextFieldStyles.TitleMTextFieldStyle.Kerning;
            TextTintColor = TextFieldStyles.TitleMTextFieldStyle.TextColor;
            HtmlLinkTextColor = TextFieldStyles.TitleMTextFieldStyle.HtmlLinkTextColor;
        }
    }
}
