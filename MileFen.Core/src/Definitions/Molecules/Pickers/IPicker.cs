/*
 * Pairs a settable text field with an untyped picker value.
 */
using MileFen.Core.Definitions.Atoms.TextFields;

namespace MileFen.Core.Definitions.Molecules.Pickers;

public interface IPicker
{
    ITextField TextField { get; set; }
    object PickerValue { get; set; }
}
