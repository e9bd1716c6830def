/*
 * Like the text-image toggle button but without an image background: a count badge, text and
 * background colors, and checked and unchecked texts.
 */
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Molecules.Badges;
using MileFen.Core.Includes;

namespace MileFen.Core.Definitions.Molecules.ToggleButtons;

public interface ITextToggleButton:
    IToggleButton,
    IIncludeCountBadge
{
    TextToggleButtonTextColor ButtonTextColor { get; set; }
    TextToggleButtonBackground ButtonBackground { get; set; }
    
    string TextChecked { get; set; }
    string TextUnchecked { get; set; }
}
