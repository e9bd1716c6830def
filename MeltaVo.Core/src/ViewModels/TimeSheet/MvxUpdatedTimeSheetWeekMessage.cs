/*
 * Messenger message that hands subscribers the changed TimesheetSubmitWeek object itself, along
 * with the sender.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Timesheet;

namespace MeltaVo.Core.ViewModels.TimeSheet
{
    public class MvxUpdatedTimeSheetWeekMessage : MvxMessage
    {
        public MvxUpdatedTimeSheetWeekMessage(object sender, TimesheetSubmitWeek updatedWeek) : base(sender)
        {
            UpdatedWeek = updatedWeek;
        }

        public TimesheetSubmitWeek UpdatedWeek { get; private set; }
    }
}
