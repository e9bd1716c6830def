/*
 * Exposes a read-only title text field for selectors that include one.
 */
using MileFen.Core.Definitions.Atoms.TextFields;

namespace MileFen.Core.Definitions.Molecules.Selectors;

public interface ISelectorWithText
{
    ITextField TitleTextField { get; }
}
