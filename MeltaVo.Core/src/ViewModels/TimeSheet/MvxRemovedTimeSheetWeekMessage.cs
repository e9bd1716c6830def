/*
 * Messenger message that names a removed timesheet week only by its year and week number, along
 * with the sender.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Timesheet;

namespace MeltaVo.Core.ViewModels.TimeSheet
{
    public class MvxRemovedTimeSheetWeekMessage : MvxMessage
    {
        public MvxRemovedTimeSheetWeekMessage(object sender, int year, int week) : base(sender)
        {
            Year = year;
            Week = week;
        }

        public int Year { get; private set; }
        public int Week { get; private set; }
    }
}
