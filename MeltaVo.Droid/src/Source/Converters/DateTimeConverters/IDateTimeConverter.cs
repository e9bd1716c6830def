/*
 * Base converter that gives subclasses a today check, culture day names and conversion to a fixed
 * system time zone.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MeltaVo.Droid.Source.Converters.DateTimeConverters
{
    /// <summary>
    /// Base class foor DateTime to something converters.
    /// </summary>
    ///
    /// <typeparam name="T">The target type.</typeparam>
    public abstract class IDateTimeConverter<T> : MvxValueConverter<DateTime, T>
    {
        private const String TIMEZONE_EUROPE = "Europe/Amsterdam";

        protected Boolean IsToday(DateTime dateTime)
        {
            return DateTime.Today == dateTime.Date;
        }

        protected String GetDayName(CultureInfo culture, Int32 dayOfWeek)
        {
            // DayNames starts at Sunday, matching DayOfWeek's numbering, so 0 gives Sunday.
            return culture.DateTimeFormat.DayNames[dayOfWeek];
        }

        protected DateTime GetLocalizedDateTime(DateTime dateTime)
        {
            try
            {
                // Any failure, such as an unknown zone id, falls through to the catch, which
                // returns the input unchanged.
                return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(dateTime, TIMEZONE_EUROPE);
            }
            catch
            {
                return dateTime;
            }
        }
    }
}
