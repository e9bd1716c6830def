/*
 * Switch toggle button whose colors are read and written together as one SwitchToggleButtonColors
 * value.
 */
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.ToggleButtons;

public interface ISwitchToggleButton: IToggleButton
{
    SwitchToggleButtonColors GetColors();
    void SetColors(SwitchToggleButtonColors colors);
}
