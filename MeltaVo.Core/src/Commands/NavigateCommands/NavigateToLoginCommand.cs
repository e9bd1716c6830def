/*
 * Starts the setup wizard, passing SetupWizardViewModel to the base navigation and recording
 * "setupwizard" as the analytics target.
 */
using MeltaVo.Core.ViewModels.SetupWizard;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToLoginCommand : AbstractNavigateToCommand
  {
    public NavigateToLoginCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(SetupWizardViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "setupwizard";
  }
}
