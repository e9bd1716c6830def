/*
 * Exposes a read-only link for selectors that include one.
 */
using MileFen.Core.Definitions.Atoms.Links;

namespace MileFen.Core.Definitions.Molecules.Selectors;

public interface ISelectorWithLink
{
    ILink Link { get; }
}
