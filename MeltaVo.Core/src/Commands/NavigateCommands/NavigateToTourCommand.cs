/*
 * Opens the general tour, sending GeneralTourViewModel a fresh GeneralTourNavParams whose
 * ViewState is "inAppView" on every navigation, and records "generaltour" as the analytics target.
 */
using MeltaVo.Core.ViewModels.Tour;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToTourCommand : AbstractNavigateToCommand<GeneralTourNavParams>
  {
    public NavigateToTourCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(GeneralTourViewModel);
    }

    protected override GeneralTourNavParams GetNavigateParameter()
    {
      return new GeneralTourNavParams {ViewState = "inAppView"};
    }

    protected override string AnalyticsNavigateToWhat => "generaltour";
  }
}
