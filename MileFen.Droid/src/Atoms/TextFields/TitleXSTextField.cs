/*
 * Fixes a text field to the TitleXS preset. Every constructor chains to the base, whose Initialize
 * calls ApplyStyle, and ApplyStyle assigns each value of TextFieldStyles.TitleXSTextFieldStyle to
 * a base property whose setter applies it to the view.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.TextFields;

namespace MileFen.Droid.Source.Atoms.TextFields
{
    /// <summary>
    /// Text field with the TitleXS text style.
    /// </summary>
    public class TitleXSTextField : BaseTextField
    {
        public TitleXSTextField(Context context) : base(context) { }
        protected TitleXSTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TitleXSTextField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public TitleXSTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Runs during the base constructor. TextSize and LineHeightScaleForTextSize each recompute
        /// line spacing, so after both assignments the spacing reflects the preset's text size and
        /// scale together.
        /// </summary>
        public override void ApplyStyle()
        {
            FontStyle = TextFieldStyles.TitleXSTextFieldStyle.FontStyle;
            TextSize = TextFieldStyles.TitleXSTextFieldStyle.TextSize;
            LineHeightScaleForTextSize = TextFieldStyles.TitleXSTextFieldStyle.LineHeightScaleForTextSize;
            Kerning = TextFieldStyles.TitleXSTextFieldStyle.Kerning;
            TextTintColor = TextFieldStyles.TitleXSTextFieldStyle.TextColor;
            HtmlLinkTextColor = TextFieldStyles.TitleXSTextFieldStyle.HtmlLinkTextColor;
        }
    }
}
