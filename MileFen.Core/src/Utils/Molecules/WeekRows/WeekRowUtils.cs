/*
 * Turns a week-row value into display text. Distance expects an int, and Duration expects a
 * TimeSpan rounded up to the next quarter hour. A null value, a value of the wrong type, or any
 * other row type gives an empty string.
 */
using System;
using MileFen.Core.Enums;

namespace MileFen.Core.Utils.Molecules.WeekRows;

public static class WeekRowUtils
{
    public static string GetTextForValue(WeekRowType weekRowType, object? value)
    {
        if (value == null)
        {
            return string.Empty;
        }

        if (weekRowType == WeekRowType.Distance)
        {
            if (value is int numberValue)
            {
                // The unit sits on a second line, so 12 shows as "12" above "km"; negative
                // distances show nothing.
                return numberValue < 0 ? string.Empty : numberValue + "\nkm";
            }

            return string.Empty;
        }

        if (weekRowType == WeekRowType.Duration)
        {
            if (value is TimeSpan timespanValue)
            {
                // Only the Hours and Minutes components are read, so days and seconds are ignored.
                var minutes = timespanValue.Minutes;
                if (minutes == 0)
                    return $"{timespanValue.Hours}:00";
                if (minutes > 0 && minutes <= 15)
                    return $"{timespanValue.Hours}:15";
                if (minutes > 15 && minutes <= 30)
                    return $"{timespanValue.Hours}:30";
                if (minutes > 30 && minutes <= 45)
                    return $"{timespanValue.Hours}:45";
                // Over 45 minutes rolls into the next hour, so 1:50 shows "2:00".
                if (minutes > 45)
                    return $"{timespanValue.Hours + 1}:00";
            }
        }

        return string.Empty;
    }
}
