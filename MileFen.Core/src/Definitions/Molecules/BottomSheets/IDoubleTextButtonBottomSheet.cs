/*
 * Adds a second default button to the sheet, which already supplies FirstTextButton and the
 * divider settings.
 */
using MileFen.Core.Definitions.Molecules.Buttons;

namespace MileFen.Core.Definitions.Molecules.BottomSheets
{
    public interface IDoubleTextButtonBottomSheet : ITextButtonBottomSheet
    {
        IDefaultButton SecondTextButton { get; }
    }
}
