/*
 * Formats a date as a short label: the HH:mm time for today, the culture's day name within three
 * days, and otherwise the short date.
 */
using System;
using MvvmCross.Converters;

namespace MeltaVo.Droid.Source.Converters.DateTimeConverters
{
    public class DateTimeToSmallTextValueConverter : IDateTimeConverter<String>
    {
        private const String FORMAT_TIME = "HH:mm";

        protected override String Convert(DateTime value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The elapsed time uses the unconverted value, while the today check uses the
            // converted one; a value two days old yields its day name.
            var time = DateTime.Now - value;
            var localizedValue = GetLocalizedDateTime(value);

            if (IsToday(localizedValue))
            {
                return localizedValue.ToString(FORMAT_TIME);
            }
            else if (time.TotalDays < 3)
            {
                return GetDayName(culture, (int)localizedValue.DayOfWeek);
            }
            else
            {
                return localizedValue.ToShortDateString();
            }
        }
    }
}
