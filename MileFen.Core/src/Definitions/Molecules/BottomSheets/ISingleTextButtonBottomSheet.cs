/*
 * Bottom sheet contract exposing a read-only image toggle button and a settable flag saying
 * whether one is present.
 */
using MileFen.Core.Definitions.Molecules.ToggleButtons;

namespace MileFen.Core.Definitions.Molecules.BottomSheets
{
    public interface ISingleTextButtonBottomSheet : IBottomSheet
    {
        IImageToggleButton ImageToggleButton { get; }
        bool HasImageToggleButton { get; set; }
    }
}
