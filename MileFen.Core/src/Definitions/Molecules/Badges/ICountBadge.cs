/*
 * Badge that adds a settable integer count and exposes its count text field read-only.
 */
using MileFen.Core.Definitions.Atoms.TextFields;

namespace MileFen.Core.Definitions.Molecules.Badges
{
    public interface ICountBadge : IBaseBadge
    {
        ITextField TextFieldCount { get; }
        int Count { get; set; }

    }
}
