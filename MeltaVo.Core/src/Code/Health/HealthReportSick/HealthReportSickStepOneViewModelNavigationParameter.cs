/*
 * Navigation parameters for two steps of a sick report flow, each carrying an async callback: one
 * advances to the next step and the other finishes.
 */
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Health.HealthReportSick
{
    public class HealthReportSickStepOneViewModelNavigationParameter
    {
        public Func<Task> NextStep { get; set; }
    }

    public class HealthReportSickStepTwoViewModelNavigationParameter
    {
        public Func<Task> Finish { get; set; }
    }
}
