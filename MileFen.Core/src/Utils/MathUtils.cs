/*
 * Compares floats within an inclusive tolerance; the two-argument form uses 1, so 2.0 and 3.0
 * count as close.
 */
using System;

namespace MileFen.Core.Utils;

public static class MathUtils
{
    public static bool IsClose(this float source, float target)
        => IsClose(source, target, 1);

    public static bool IsClose(this float source, float target, float precision)
    {
        return Math.Abs(source - target) <= precision;
    }
}
