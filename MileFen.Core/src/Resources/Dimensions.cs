/*
 * Holds one float constant, a base dimension of 10.
 */
namespace MileFen.Core.Resources;

public static class Dimensions
{
    public const float BaseDimension = 10f;
}
