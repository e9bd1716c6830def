/*
 * A concrete HTML text field whose default styling comes from
 * HtmlTextFieldStyles.DefaultHtmlTextFieldStyle. Every constructor passes straight to the base
 * class, which calls ApplyStyle and then reads any XML attributes.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.HtmlTextFields;

namespace MileFen.Droid.Source.Atoms.HtmlTextFields
{
    /// <summary>
    /// Registers a fixed Java class name so Android layouts can refer to this view by that name.
    /// </summary>
    [Register("milefen.droid.source.atoms.htmltextfields.HtmlTextField")]
    public class HtmlTextField : BaseHtmlTextField
    {
        #region Constructor
        
        public HtmlTextField(Context context) : base(context)
        {
        }

        public HtmlTextField(System.IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public HtmlTextField(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        public HtmlTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }
        
        #endregion

        public override void ApplyStyle()
        {
            // TextSize must be set before LineHeight, because the LineHeight setter reads the
            // current TextSize to work out the extra line spacing.
            TextSize       =  HtmlTextFieldStyles.DefaultHtmlTextFieldStyle.TextSize;
            LineHeight     =  HtmlTextFieldStyles.DefaultHtmlTextFieldStyle.LineHeight;
            Kerning        =  HtmlTextFieldStyles.DefaultHtmlTextFieldStyle.Kerning;
            FontStyle      =  HtmlTextFieldStyles.DefaultHtmlTextFieldStyle.FontStyle;
            TextColor      =  HtmlTextFieldStyles.DefaultHtmlTextFieldStyle.TextColor;
            // This only stores the colour; it takes effect when HTML with links is next rendered.
            LinkTextColor  =  HtmlTextFieldStyles.DefaultHtmlTextFieldStyle.LinkTextColor;
            TextSelectable =  HtmlTextFieldStyles.DefaultHtmlTextFieldStyle.TextSelectable;
        }
    }
}
