/*
 * Opens the terms and conditions settings screen by handing SettingsTermsAndConditionsViewModel to
 * the base navigation, and logs "settingstermsandconditions" for analytics.
 */
using MeltaVo.Core.Code.Settings.SettingsTermsAndConditions;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToTermsCommand : AbstractNavigateToCommand
  {
    public NavigateToTermsCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(SettingsTermsAndConditionsViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "settingstermsandconditions";
  }
}
