/*
 * Extension helpers that parse and format dates in the culture given by
 * ICurrentLanguageCodeService, with Dutch as fallback, plus ISO 8601 week arithmetic and
 * Unix-second conversion. Parsing and formatting share DateTime.MinValue as the no-date marker,
 * and every culture lookup without an explicit provider goes through CreateCultureInfo.
 */
using MileFen.Core.Services.Common;
using MileFen.Core.Utils;
using System;
using System.Globalization;

namespace MileFen.Core.Extensions
{
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Fallback culture, used when no language code is available or when formatting with the
		/// resolved culture throws.
		/// </summary>
		public static CultureInfo DutchCultureInfo = new CultureInfo("nl");

		public static DateTime Convert(this string dateTime)
		{
			return Convert(dateTime, null!);
		}

		public static DateTime Convert(this string dateTime, string format)
		{
			// Empty input and any parse failure both give MinValue rather than a parse exception.
			if (string.IsNullOrEmpty (dateTime))
				return DateTime.MinValue;

			if (string.IsNullOrEmpty(format))
			{
				return DateTime.TryParse(dateTime, CreateCultureInfo(), DateTimeStyles.None, out var result) ? result : DateTime.MinValue;
			}

			return DateTime.TryParseExact(dateTime, format, CreateCultureInfo(), DateTimeStyles.None,
				out var parseResult)
				? parseResult
				: DateTime.MinValue;
		}

		public static CultureInfo CreateCultureInfo()
		{
			// A null service gives a null code, which falls back to Dutch; a new CultureInfo is
			// built on every call, and the constructor throws for an unrecognised code, which the
			// formatting overloads catch.
			var culture = DependencyUtils.Resolve<ICurrentLanguageCodeService>()?.CurrentLanguageCode();

			return string.IsNullOrEmpty(culture) ? DutchCultureInfo : new CultureInfo(culture);
		}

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

		public static string Convert(this DateTime dateTime, string format, IFormatProvider provider)
		{
			if (provider == null)
				return string.Empty;

			return dateTime == DateTime.MinValue ? string.Empty : dateTime.ToString(format, provider);
		}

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
			return ISOWeek.GetWeekOfYear(date);
		}

		public static int GetYearOfWeek(this DateTime date)
		{
			return ISOWeek.GetYear(date);
		}

		public static DateTime GetWeekDateTime(this DateTime date)
		{
			// The ISO year is taken with the ISO week because it can differ from date.Year, e.g.
			// 2021-01-01 is in week 53 of 2020; the rebuilt value is that same day at midnight.
			var week = GetWeekOfYear(date);
			var year = GetYearOfWeek(date);

			return ISOWeek.ToDateTime(year, week, date.DayOfWeek);
		}

		public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
		{
			// Adding 7 keeps the operand non-negative because C# % keeps the sign: Sunday with a
			// Monday start gives (7 - 1) % 7 = 6 days back.
			int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;

			return dt.AddDays(-1 * diff).Date;
		}

		public static DateTime GetFirstDayOfWeek(int year, int week)
		{
			DateTime jan1 = new DateTime(year, 1, 1);
			// Negative when Jan 1 is a Friday or Saturday, so the first Thursday lands in late
			// December, outside week 1. E.g. 2024: Jan 1 is Monday, offset 3, Thursday Jan 4 is
			// week 1, so week 1 gives Jan 4 minus 3 days, Monday Jan 1.
			int daysOffset = (int) DayOfWeek.Thursday - (int) jan1.DayOfWeek;

			DateTime firstThursday = jan1.AddDays(daysOffset);
			var cal = CultureInfo.InvariantCulture.Calendar;
			int firstWeek =
				cal.GetWeekOfYear(firstThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

			var weekNum = week;

			// As we're adding days to a date in Week 1,
			// we need to subtract 1 in order to get the right date for week #1
			if (firstWeek == 1)
			{
				weekNum -= 1;
			}

			// Using the first Thursday as starting week ensures that we are starting in the right year
			// then we add number of weeks multiplied with days
			var result = firstThursday.AddDays(weekNum * 7);

			// Subtract 3 days from Thursday to get Monday, which is the first weekday in ISO8601
			return result.AddDays(-3);
		}

		public static DateTime FromUnixTime(this long unixTimestamp)
		{
			DateTime unixStart = new DateTime(1970, 1, 1);
			// 10,000,000 ticks per second; the result has DateTimeKind.Unspecified.
			var unix = unixTimestamp * 10000000L;

			return new DateTime(unixStart.Ticks + unix);
		}

		public static long ToUnixTime(this DateTime date)
		{
			var unixStart = new DateTime(1970, 1, 1).Ticks;

			var diff = date.Ticks - unixStart;
			// Integer division drops sub-second ticks, truncating toward zero.
			diff /= 10000000L;

			return diff;
		}

		public static bool IsInRange(this DateTime date, DateTime startDate, DateTime endDate)
		{
			// Both ends are inclusive.
			return date >= startDate && date <= endDate;
		}
	}
}
