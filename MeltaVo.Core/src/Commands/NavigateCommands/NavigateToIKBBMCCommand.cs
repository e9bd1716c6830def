/*
 * Opens the IKBBMC screen, handing IKBBMCViewModel to the base navigation and recording "ikbbmc"
 * as the analytics target.
 */
using MeltaVo.Core.Code.IKBBMC;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToIKBBMCCommand : AbstractNavigateToCommand
  {
    public NavigateToIKBBMCCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override string AnalyticsNavigateToWhat => "ikbbmc";

    protected override Type GetViewModelType()
    {
      return typeof(IKBBMCViewModel);
    }
  }
}
