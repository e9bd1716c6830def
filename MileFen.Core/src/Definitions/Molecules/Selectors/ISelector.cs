/*
 * Base selector container with a text position, a disabled flag and an async click command,
 * inherited by the image and switch toggle selectors.
 */
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.Selectors;

public interface ISelector :
    IContainer
{
    SelectorTextPosition SelectorTextPosition { get; set; }
    bool Disabled { get; set; }
    IMvxAsyncCommand ClickCommand { get; set; }
}
