/*
 * Enumerates request codes starting at 1, so the default value 0 names no member.
 */
namespace MeltaVo.Core.Code.Schedule.ScheduleExport.CalendarService;
public enum RequestCode
{
    Nothing = 1,
    ExportSchedule = 2,
    OpenExportCalendarSettings = 3,
}
