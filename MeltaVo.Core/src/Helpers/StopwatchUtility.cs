/*
 * Converts between Stopwatch ticks and milliseconds, using Stopwatch.Frequency integer-divided by
 * 1000 as the number of ticks per millisecond.
 */
namespace MeltaVo.Core.Helpers
{
    using System.Diagnostics;

    public static class StopwatchUtility
    {
        public static long ConvertTicksToMilliseconds(long ticks)
        {
            long stopwatchFrequency = Stopwatch.Frequency;

            long ticksPerMillis = stopwatchFrequency / 1000;

            // Integer division truncates: at 10,000 ticks per millisecond, 25,000 ticks gives 2.
            return ticks / ticksPerMillis;
        }

        public static long ConvertMillisecondsToTicks(double milliseconds)
        {
            long stopwatchFrequency = Stopwatch.Frequency;

            long ticksPerMillis = stopwatchFrequency / 1000;

            return (long)(milliseconds * ticksPerMillis);
        }
    }
}
