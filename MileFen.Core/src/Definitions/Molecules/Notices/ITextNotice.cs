/*
 * Extends the base notice with styled text. LineHeight is read-only, unlike
 * LineHeightScaleForTextSize and TextSize.
 */
using System.Drawing;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.Notices;

public interface ITextNotice: IBaseNotice
{
    string Text { get; set; }
    float TextSize { get; set; }
    FontStyle FontStyle { get; set; }
    Color TextColor { get; set; }
    float LineHeightScaleForTextSize { get; set; }
    float LineHeight { get; }
    float Kerning { get; set; }
    bool MultipleLines { get; set; }
}
