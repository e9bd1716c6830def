/*
 * Declares a badge contract that adds no members of its own to IBaseBadge.
 */
namespace MileFen.Core.Definitions.Molecules.Badges
{
    public interface IBadge : IBaseBadge
    {
    }
}
