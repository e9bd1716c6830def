using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using System.Drawing;
using FontStyle = MileFen.Core.Enums.FontStyle;

namespace MileFen.Core.Resources.Styles.HtmlTextFields
{
    /// <summary>
    /// Shared starting values for HTML text fields, kept apart from any one platform so every
    /// platform begins from the same look.
    /// </summary>
    public static class HtmlTextFieldStyles
    {
        /// <summary>
        /// These are mutable static fields, not constants, so an app can restyle every field by
        /// assigning them once at startup, before any field reads them.
        /// </summary>
        public static class DefaultHtmlTextFieldStyle
        {
            /// <summary>
            /// Sets the text size of the text field
            /// </summary>
            public static float TextSize = 16;

            /// <summary>
            /// Sets line height of the text field
            /// </summary>
            public static float LineHeight = 25;

            /// <summary>
            /// Sets kerning between every character of the text field
            /// </summary>
            public static float Kerning = 0;

            /// <summary>
            /// Sets <see cref="FontStyle"/> of the text field
            /// </summary>
            public static FontStyle FontStyle = FontStyle.RegularV2;

            /// <summary>
            /// Sets the color of the text in the text field
            /// </summary>
            public static Color TextColor = ColorSetsShady.ShadySet8;


            /// <summary>
            /// Sets the color of any internal and external links in the text field
            /// </summary>
            public static Color LinkTextColor = ColorSetsBrand.BrandSet33;
        
            /// <summary>
            /// Enables user to select the text 
            /// </summary>
            public static bool TextSelectable = false;
        }
    }
}
