/*
 * Checks MileFen's DateTimeExtensions: Monday-based week starts, ISO week numbers and years across
 * New Year, and parsing and formatting that map failure to DateTime.MinValue and back to an empty
 * string.
 */
using System;
using MileFen.Core.Extensions;
using Xunit;

namespace MeltaVo.Tests.Core
{
    // The schedule pages and the calendar export count weeks from these rules (ShiftsService, ExportPeriod).
    public class DateTimeExtensionsTests
    {
        [Fact]
        public void WeekStartsOnMondayMidnightAndIsoWeeksCrossTheYear()
        {
            // 13 Dec 2026 is a Sunday, so it goes back six days to Monday 7 Dec at midnight. A
            // Monday at 09:00 gives its own midnight.
            Assert.Equal(new DateTime(2026, 12, 7), new DateTime(2026, 12, 13, 18, 30, 0).StartOfWeek(DayOfWeek.Monday));
            Assert.Equal(new DateTime(2026, 12, 14), new DateTime(2026, 12, 14, 9, 0, 0).StartOfWeek(DayOfWeek.Monday));
            // Friday 1 Jan 2021 falls in ISO week 53 of 2020, so week and year must be read
            // together.
            Assert.Equal(53, new DateTime(2021, 1, 1).GetWeekOfYear());
            Assert.Equal(2020, new DateTime(2021, 1, 1).GetYearOfWeek());
            Assert.Equal(new DateTime(2021, 1, 4), DateTimeExtensions.GetFirstDayOfWeek(2021, 1));
            // 2026 starts on a Thursday, so it has a week 53, which begins Monday 28 Dec.
            Assert.Equal(new DateTime(2026, 12, 28), DateTimeExtensions.GetFirstDayOfWeek(2026, 53));
        }

        [Fact]
        public void UnparsableTextIsMinValueAndMinValueFormatsEmpty()
        {
            // Both unparsable and empty text give MinValue instead of throwing.
            Assert.Equal(DateTime.MinValue, DateTimeExtensions.Convert("not a date", "yyyy-MM-dd"));
            Assert.Equal(DateTime.MinValue, DateTimeExtensions.Convert(""));
            Assert.Equal(new DateTime(2026, 3, 9, 14, 5, 0), DateTimeExtensions.Convert("2026-03-09 14:05", "yyyy-MM-dd HH:mm"));
            Assert.Equal(string.Empty, DateTime.MinValue.Convert("dd-MM"));
            Assert.Equal("09-03", new DateTime(2026, 3, 9).Convert("dd-MM"));
        }
    }
}
