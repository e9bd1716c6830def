/*
 * Fixes a text field to the TitleL preset. Each constructor goes through the base, whose
 * Initialize calls ApplyStyle, and ApplyStyle copies every value of
 * TextFieldStyles.TitleLTextFieldStyle into the base properties so their setters push them to the
 * view.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.TextFields;

namespace MileFen.Droid.Source.Atoms.TextFields
{
    /// <summary>
    /// Text field with the TitleL text style.
    /// </summary>
    public class TitleLTextField : BaseTextField
    {
        public TitleLTextField(Context context) : base(context) { }
        protected TitleLTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TitleLTextField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public TitleLTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Runs during the base constructor. TextSize and LineHeightScaleForTextSize each recompute
        /// line spacing, so after both assignments it reflects the preset's size and scale.
        /// </summary>
        public override void ApplyStyle()
        {
            FontStyle = TextFieldStyles.TitleLTextFieldStyle.FontStyle;
            TextSize = TextFieldStyles.TitleLTextFieldStyle.TextSize;
            LineHeightScaleForTextSize = TextFieldStyles.TitleLTextFieldStyle.LineHeightScaleForTextSize;
            Kerning = TextFieldStyles.TitleLTextFieldStyle.Kerning;
            TextTintColor = TextFieldStyles.TitleLTextFieldStyle.TextColor;
            HtmlLinkTextColor = TextFieldStyles.TitleLTextFieldStyle.HtmlLinkTextColor;
        }
    }
}
