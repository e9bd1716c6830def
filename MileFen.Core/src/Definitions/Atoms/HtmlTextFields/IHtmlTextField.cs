/*
 * Declares the settable members a text field holding HTML content exposes: its markup, size,
 * spacing, font style, colors, and whether text is selectable.
 */
using MileFen.Core.Enums;
using System.Drawing;
using FontStyle = MileFen.Core.Enums.FontStyle;

namespace MileFen.Core.Definitions.Atoms.HtmlTextFields
{
    public interface IHtmlTextField
    {
        string Html { get; set; }
        float TextSize { get; set; }
        float LineHeight { get; set; }
        float Kerning { get; set; }
        /// <summary>
        /// This is the MileFen.Core.Enums FontStyle through the alias above, not the System.Drawing
        /// type of the same name.
        /// </summary>
        FontStyle FontStyle { get; set; }
        Color TextColor { get; set; }
        Color LinkTextColor { get; set; }
        bool TextSelectable { get; set; }
    }
}
