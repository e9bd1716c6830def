using MeltaVo.Core.ViewModels.Go;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  /// <summary>
  /// Opens the Go video screen and records it as "daldarengovideo" in analytics.
  /// </summary>
  public class NavigateToGoVideoCommand : AbstractNavigateToCommand
  {
    public NavigateToGoVideoCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override string AnalyticsNavigateToWhat => "daldarengovideo";

    protected override Type GetViewModelType()
    {
      return typeof(GoVideoViewModel);
    }
  }
}
