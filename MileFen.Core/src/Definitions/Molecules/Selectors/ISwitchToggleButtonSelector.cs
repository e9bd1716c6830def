/*
 * A selector built around a read-only switch toggle button, adding nothing else to ISelector.
 */
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Definitions.Molecules.ToggleButtons;

namespace MileFen.Core.Definitions.Molecules.Selectors;

public interface ISwitchToggleButtonSelector: ISelector
{
    ISwitchToggleButton SwitchToggleButton { get; }
}
