/*
 * Shows the holiday balance screen by giving the base navigation HolidayBalanceViewModel, and logs
 * "holidaybalance" as the analytics target.
 */
using System;
using MeltaVo.Core.Code.HolidayBalance;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToHolidayBalanceCommand : AbstractNavigateToCommand
  {
    public NavigateToHolidayBalanceCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(HolidayBalanceViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "holidaybalance";
  }
}
