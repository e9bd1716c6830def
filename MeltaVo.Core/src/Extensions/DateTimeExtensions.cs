/*
 * Converts between strings, DateTime values, ISO 8601 week numbers and Unix seconds. Parsing and
 * formatting use the culture of the current language service code, with Dutch as the fallback.
 * DateTime.MinValue serves as the "no date" value: failed parses return it and the format
 * overloads turn it back into an empty string.
 */
using System;
using System.Globalization;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Fallback culture, used when no language code is stored or when formatting with the
        /// stored culture throws; a public, non-readonly static field, so any code can replace it.
        /// </summary>
        public static CultureInfo DutchCultureInfo = new CultureInfo("nl");

        public static DateTime Convert(string dateTime)
        {
            return Convert(dateTime, null);
        }

        /// <summary>
        /// Empty input and failed parses both return DateTime.MinValue. Without a format the parse
        /// is culture-aware; with a format the input must match it exactly.
        /// </summary>
        public static DateTime Convert(string dateTime, string format)
        {
            if (string.IsNullOrEmpty(dateTime))
                return DateTime.MinValue;

            if (string.IsNullOrEmpty(format))
                return DateTime.TryParse(dateTime, CreateCultureInfo(), DateTimeStyles.None, out var dateNoFormat)
                    ? dateNoFormat
                    : DateTime.MinValue;

            return DateTime.TryParseExact(dateTime, format, CreateCultureInfo(), DateTimeStyles.None, out var date)
                ? date
                : DateTime.MinValue;
        }

        /// <summary>
        /// Builds a new CultureInfo on every call; a null service or an empty code falls back to
        /// Dutch.
        /// </summary>
        public static CultureInfo CreateCultureInfo()
        {
            var storedCulture = DependencyUtils.Resolve<ILanguageService>()?.CurrentLanguageCode();

            return string.IsNullOrEmpty(storedCulture) ? DutchCultureInfo : new CultureInfo(storedCulture);
        }

        /// <summary>
        /// If the culture lookup or formatting throws, the catch formats again with Dutch.
        /// </summary>
        public static string Convert(this DateTime dateTime)
        {
            try
            {
                return dateTime.ToString(CreateCultureInfo());
            }
            catch
            {
                return dateTime.ToString(DutchCultureInfo);
            }
        }

        /// <summary>
        /// A null provider or a MinValue date yields an empty string rather than an exception or
        /// the minimum date text.
        /// </summary>
        public static string Convert(this DateTime dateTime, string format, IFormatProvider provider)
        {
            if (provider == null)
                return string.Empty;

            return dateTime == DateTime.MinValue ? string.Empty : dateTime.ToString(format, provider);
        }

        /// <summary>
        /// MinValue is returned as empty before any culture lookup; otherwise a failure falls back
        /// to Dutch.
        /// </summary>
        public static string Convert(this DateTime dateTime, string format)
        {
            if (dateTime == DateTime.MinValue)
                return string.Empty;

            try
            {
                return dateTime.ToString(format, CreateCultureInfo());
            }
            catch
            {
                return dateTime.ToString(format, DutchCultureInfo);
            }
        }

        public static int GetWeekOfYear(this DateTime date)
        {
            return GetIso8601WeekOfYear(date);
        }

        /// <summary>
        /// FirstFourDayWeek with Monday start differs from ISO for some Mondays to Wednesdays at
        /// year end. Shifting those days to the Thursday of their week fixes it: Monday 2008-12-29
        /// becomes Thursday 2009-01-01, which yields week 1.
        /// </summary>
        public static int GetIso8601WeekOfYear(DateTime date)

        {
            var d = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(

                GetWeekDateTime(date), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

            return d;
        }

        public static int GetYearOfWeek(this DateTime date)
        {
            // Maps Monday to 0 through Sunday to 6 and moves to the Thursday of the same week,
            // whose year is the ISO week year: Sunday 2010-01-03 gives 3-6=-3, which is
            // 2009-12-31, so 2009.
            return date.AddDays(3 - ((int) date.DayOfWeek + 6) % 7).Year;
        }

        /// <summary>
        /// Mondays to Wednesdays move three days forward and lose their time of day; other days
        /// come back unchanged, time included.
        /// </summary>
        public static DateTime GetWeekDateTime(DateTime date)

        {
            var day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);

            if (day == DayOfWeek.Monday || day == DayOfWeek.Tuesday || day == DayOfWeek.Wednesday)
            {
                date = date.AddDays(3).Date;

                return date;
            }

            return date;
        }

        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            // A negative difference wraps by seven: Sunday with a Monday start gives 0-1=-1, which
            // becomes 6, so six days back.
            var diff = dt.DayOfWeek - startOfWeek;

            if (diff < 0)
            {
                diff += 7;
            }

            return dt.AddDays(-1 * diff).Date;
        }

        /// <summary>
        /// Finds the Thursday near 1 January and the ISO week that Thursday is in. When that
        /// Thursday falls in week 1, week N starts N-1 weeks later; otherwise it still belongs to
        /// the previous year, and the offset stays N. For 2010, Thursday 2009-12-31 is week 53, so
        /// week 1 gives Dec 31 plus 7 minus 3, which is Monday 2010-01-04.
        /// </summary>
        public static DateTime GetFirstDayOfWeek(int year, int week)

        {
            var refDate = new DateTime(year, 1, 1);

            var shift = (int) DayOfWeek.Thursday - (int) refDate.DayOfWeek;

            var thursdayNearJan1 = refDate.AddDays(shift);

            var cal = CultureInfo.InvariantCulture.Calendar;

            var weekNum = cal.GetWeekOfYear(thursdayNearJan1, CalendarWeekRule.FirstFourDayWeek,
                DayOfWeek.Monday);

            var weekOffset = week;

            if (weekNum <= 1) weekOffset--;

            return thursdayNearJan1.AddDays(weekOffset * 7).AddDays(-3);
        }

        /// <summary>
        /// Seconds times 10,000,000 ticks added to 1970-01-01; the result has
        /// DateTimeKind.Unspecified.
        /// </summary>
        public static DateTime FromUnixTime(this long unixTimestamp)
        {
            var unixStart = new DateTime(1970, 1, 1);
            var unixTimeInTicks = unixTimestamp * 10000000;
            return new DateTime(unixStart.Ticks + unixTimeInTicks);
        }

        /// <summary>
        /// Ignores the date's Kind; integer division drops fractional seconds and truncates toward
        /// zero for dates before 1970.
        /// </summary>
        public static long ToUnixTime(this DateTime date)
        {
            var unixStart = new DateTime(1970, 1, 1);
            var unixTimestamp = date.Ticks - unixStart.Ticks;
            unixTimestamp /= 10000000; //Convert to Seconds
            return unixTimestamp;
        }

        /// <summary>
        /// Inclusive at both ends.
        /// </summary>
        public static bool IsInRange(this DateTime date, DateTime startDate, DateTime endDate)
        {
            return date >= startDate && date <= endDate;
        }
    }
}
