/*
 * Passes two async callbacks, one closing the parent and one reporting a calendar export. It also
 * carries an ExportCalendar list that starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Schedule.Common;

namespace MeltaVo.Core.Code.Schedule.ScheduleExport
{
    public class ScheduleExportStepTwoModalSubViewModalNavigationParameter
    {
        public Func<Task> CloseParent { get; set; }
        public Func<Task> ExportedToCalendar { get; set; }
        public List<ExportCalendar> ExportCalendars = new List<ExportCalendar>();
    }
}
