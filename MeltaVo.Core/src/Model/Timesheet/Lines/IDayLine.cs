/*
 * Describes one timesheet day line: its text fields as settable strings, a read-only DayType and a
 * settable ValueCountType.
 */
namespace MeltaVo.Core.Model.Timesheet.Lines
{
    public interface IDayLine
    {
        string Description { get; set; }

        string Abbreviation { get; set; }

        string Percentage { get; set; }

        string TypeCode { get; set; }

        DayTemplateType DayType { get; }
        TimesheetValueCountType ValueCountType { get; set; }
    }
}
