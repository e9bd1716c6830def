/*
 * A selector built around a read-only image toggle button, with separate colors for the checked,
 * unchecked and disabled states.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Definitions.Molecules.ToggleButtons;

namespace MileFen.Core.Definitions.Molecules.Selectors;

public interface IImageToggleButtonSelector:
    ISelector
{
    IImageToggleButton ImageToggleButton { get; }
    
    Color ColorChecked { get; set; }
    Color ColorUnChecked { get; set; }
    Color ColorDisabled { get; set; }
}
