/*
 * Declares the three outcomes of a calendar export and the calendar operations schedule export
 * relies on. These cover creating or deleting a local calendar, reading and storing a selected
 * calendar, listing calendars, and writing shift events into one.
 */
using Plugin.Calendars.Abstractions;
using MeltaVo.Core.Code.Schedule.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Schedule.ScheduleExport.CalendarService;
public enum ExportCalendarResultType
{
    RecurringEvents,
    Error,
    Success,
}
public interface ICalendarService
{
    public string LocalCalendarName { get; }
    public string LegacyLocalCalendarName { get; }
    public string NewCalendarOptionText { get; }
    public string NewCalendarId { get; }
    Task DeleteLocalCalendarAsync();
    Task<Calendar> CreateLocalCalendarAsync();
    /// <summary>
    /// Takes the target calendar, the export period and the events separately, and reports the
    /// outcome as one of the three ExportCalendarResultType values.
    /// </summary>
    Task<ExportCalendarResultType> ExportShiftEventsToCalendarAsync(Calendar calendar, ExportPeriod exportPeriod, List<ShiftEvent> shiftEvents);
    Task<Calendar> GetSelectedCalendarFromListOfExportCalendarsAsync(List<ExportCalendar> exportCalendars);
    Task<Calendar> GetSelectedCalendarAsync();
    Task SetSelectedCalendarAsync(Calendar calendar);
    Task<List<Calendar>> GetCalendarsAsync();
    Task<List<ExportCalendar>> GetExportCalendarsAsync();
}
