/*
 * Fixes a text field to the BodyM preset. Each constructor chains to the base, whose Initialize
 * calls ApplyStyle, and ApplyStyle copies every value of TextFieldStyles.BodyMTextFieldStyle into
 * the base properties so that their setters apply them.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.TextFields;

namespace MileFen.Droid.Source.Atoms.TextFields
{
    /// <summary>
    /// Text field with the BodyM text style.
    /// </summary>
    public class BodyMTextField : BaseTextField
    {
        public BodyMTextField(Context context) : base(context) { }
        protected BodyMTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public BodyMTextField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public BodyMTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Called from the base constructor. The TextSize setter recomputes line spacing with the
        /// current scale, and the LineHeightScaleForTextSize setter recomputes it again with the
        /// preset's scale, so the final spacing uses both preset values.
        /// </summary>
        public override void ApplyStyle()
        {
            FontStyle = TextFieldStyles.BodyMTextFieldStyle.FontStyle;
            TextSize = TextFieldStyles.BodyMTextFieldStyle.TextSize;
            LineHeightScaleForTextSize = TextFieldStyles.BodyMTextFieldStyle.LineHeightScaleForTextSize;
            Kerning = TextFieldStyles.BodyMTextFieldStyle.Kerning;
            TextTintColor = TextFieldStyles.BodyMTextFieldStyle.TextColor;
            HtmlLinkTextColor = TextFieldStyles.BodyMTextFieldStyle.HtmlLinkTextColor;
        }
    }
}
