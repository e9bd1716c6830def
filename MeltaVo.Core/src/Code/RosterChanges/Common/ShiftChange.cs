/*
 * One shift change: its kind plus old, new and humanized strings.
 */
using MeltaVo.Core.Code.Schedule.Common;

namespace MeltaVo.Core.Code.RosterChanges.Common
{
    public class ShiftChange
    {
        public ShiftChangeType Type { get; set; }
        public string Old { get; set; }
        public string New { get; set; }
        public string Humanized { get; set; }
    }
}
