using MeltaVo.Core.Code.LeaveDORVIMEX;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  /// <summary>
  /// Opens the LeaveDORVIMEX screen and records it as "leavebmc" in analytics.
  /// </summary>
  public class NavigateToLeaveDORVIMEXCommand : AbstractNavigateToCommand
  {
    public NavigateToLeaveDORVIMEXCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override string AnalyticsNavigateToWhat => "leavebmc";

    protected override Type GetViewModelType() => typeof(LeaveDORVIMEXViewModel);
  }
}
