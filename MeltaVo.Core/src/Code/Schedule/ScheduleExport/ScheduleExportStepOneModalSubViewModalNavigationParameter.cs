/*
 * Passes two async callbacks to a modal: one closes its parent, one advances.
 */
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Schedule.ScheduleExport
{
    public class ScheduleExportStepOneModalSubViewModalNavigationParameter
    {
        public Func<Task> CloseParent { get; set; }
        public Func<Task> NextStep { get; set; }
    }
}
