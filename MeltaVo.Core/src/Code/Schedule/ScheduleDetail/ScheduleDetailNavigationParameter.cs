/*
 * Navigation payload for the schedule detail screen, carrying a shift ID and a source component
 * name.
 */
using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Code.Schedule.ScheduleDetail
{
    public class ScheduleDetailNavigationParameter: NavigationParameters
    {
        public long ShiftId { get; set; }
        public string SourceViewModelComponentName { get; set; }
    }
}
