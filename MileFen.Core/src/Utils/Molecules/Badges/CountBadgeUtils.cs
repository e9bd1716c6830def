/*
 * Badge label for a count: negatives show "0", 0 to 9 show as they are, and 10 or more show "9+".
 */
namespace MileFen.Core.Utils.Molecules.Badges;

public static class CountBadgeUtils
{
    public static string TextForCount(int count)
    {
        if (count < 0)
        {
            return "0";
        }

        return count > 9 ? "9+" : count.ToString();
    }
}
