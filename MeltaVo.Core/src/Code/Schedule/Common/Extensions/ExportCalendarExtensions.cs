/*
 * Copies a Plugin.Calendars Calendar into a new ExportCalendar, setting name, color, external ID,
 * both edit flags and account name from it.
 */
using Plugin.Calendars.Abstractions;

namespace MeltaVo.Core.Code.Schedule.Common.Extensions
{
    public static class ExportCalendarExtensions
    {
        public static ExportCalendar ToExportCalendar(this Calendar calendar)
        {
            // A null calendar gives null instead of throwing, so callers must check the result.
            if (calendar is null)
            {
                return null;
            }

            return new ExportCalendar
            {
                Name = calendar.Name,
                Color = calendar.Color,
                ExternalID = calendar.ExternalID,
                CanEditCalendar = calendar.CanEditCalendar,
                CanEditEvents = calendar.CanEditEvents,
                AccountName = calendar.AccountName
            };
        }
    }
}
