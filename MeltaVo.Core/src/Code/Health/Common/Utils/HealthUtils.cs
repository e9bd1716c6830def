/*
 * Formats the hour and minute of an optional time as "HH:mm", returning null for null input.
 */
using System;

namespace MeltaVo.Core.Code.Health.Common.Utils
{
    public static class HealthUtils
    {
        public static string GetTimeText(DateTime? inputDateTime)
        {
            if (inputDateTime == null)
                return null;
            
            DateTime dateTime = (DateTime)inputDateTime;

            int hour = dateTime.Hour;
            int minute = dateTime.Minute;

            // Adding the int 0 to a string concatenates, so hour 7 becomes "0" + "7" = "07", and
            // 7:05 gives "07:05".
            string hourText = hour < 10 ? 0 + hour.ToString() : hour.ToString();
            string minuteText = minute < 10 ? 0 + minute.ToString() : minute.ToString();

            return $"{hourText}:{minuteText}";
        }
    }
}
