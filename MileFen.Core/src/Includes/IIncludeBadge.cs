/*
 * Mix-in giving a type a read-only badge, used by navigational list items.
 */
using MileFen.Core.Definitions.Molecules.Badges;

namespace MileFen.Core.Includes;

public interface IIncludeBadge
{
    IBadge Badge { get; }
}
