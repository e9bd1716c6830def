/*
 * Mix-in giving a type a read-only count badge, used by text toggle buttons.
 */
using MileFen.Core.Definitions.Molecules.Badges;

namespace MileFen.Core.Includes;

public interface IIncludeCountBadge
{
    ICountBadge CountBadge { get; }
}
