/*
 * Toggle button with a count badge, text and background colors, an image background, and separate
 * texts for the checked and unchecked states.
 */
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Molecules.Badges;
using MileFen.Core.Includes;

namespace MileFen.Core.Definitions.Molecules.ToggleButtons;

public interface ITextImageToggleButton:
    IToggleButton,
    IIncludeCountBadge
{
    TextToggleButtonTextColor ButtonTextColor { get; set; }
    TextToggleButtonBackground ButtonBackground { get; set; }
    TextImageToggleButtonImageBackground ButtonImageBackground { get; set; }
    
    string TextChecked { get; set; }
    string TextUnchecked { get; set; }
}
