/*
 * Opens the Go card detail screen, passing GoCardDetailViewModel to the base navigation and
 * recording "goapplyintro" as the analytics target.
 */
using MeltaVo.Core.ViewModels.Go;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToGoCardDetailCommand : AbstractNavigateToCommand
  {
    public NavigateToGoCardDetailCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override string AnalyticsNavigateToWhat => "goapplyintro";

    protected override Type GetViewModelType()
    {
      return typeof(GoCardDetailViewModel);
    }
  }
}
