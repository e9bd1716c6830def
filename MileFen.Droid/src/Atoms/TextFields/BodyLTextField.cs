/*
 * Fixes a text field to the BodyL preset. Each constructor chains to the base, whose Initialize
 * calls ApplyStyle, and ApplyStyle copies every value of TextFieldStyles.BodyLTextFieldStyle into
 * the base properties so that their setters push them to the view.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.TextFields;

namespace MileFen.Droid.Source.Atoms.TextFields
{
    /// <summary>
    /// Text field with the BodyL text style.
    /// </summary>
    public class BodyLTextField : BaseTextField
    {
        public BodyLTextField(Context context) : base(context) { }
        protected BodyLTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public BodyLTextField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public BodyLTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Runs during the base constructor. TextSize and LineHeightScaleForTextSize both recompute
        /// line spacing, so after the two assignments the spacing matches the preset's size and
        /// scale.
        /// </summary>
        public override void ApplyStyle()
        {
            FontStyle = TextFieldStyles.BodyLTextFieldStyle.FontStyle;
            TextSize = TextFieldStyles.BodyLTextFieldStyle.TextSize;
            LineHeightScaleForTextSize = TextFieldStyles.BodyLTextFieldStyle.LineHeightScaleForTextSize;
            Kerning = TextFieldStyles.BodyLTextFieldStyle.Kerning;
            TextTintColor = TextFieldStyles.BodyLTextFieldStyle.TextColor;
            HtmlLinkTextColor = TextFieldStyles.BodyLTextFieldStyle.HtmlLinkTextColor;
        }
    }
}
