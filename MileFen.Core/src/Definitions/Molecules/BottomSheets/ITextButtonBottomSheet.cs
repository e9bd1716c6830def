/*
 * Bottom sheet with one read-only default button; the double-button sheet builds on it.
 */
using MileFen.Core.Definitions.Molecules.Buttons;

namespace MileFen.Core.Definitions.Molecules.BottomSheets
{
    public interface ITextButtonBottomSheet : IBottomSheet
    {
        IDefaultButton FirstTextButton { get; }
    }
}
