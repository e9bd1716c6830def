/*
 * Opens the health report recovery screen for the sickness type given to the constructor, and
 * reports it as "healthreportrecovery".
 */
using MeltaVo.Core.Code.Health.Common;
using MeltaVo.Core.Code.Health.HealthReportRecovery;
using System;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class
    NavigateToHealthRecoveryCommand : AbstractNavigateToCommand<HealthReportRecoveryViewModelNavigationParameter>
  {
    private readonly SicknessType _sicknessType;

    public NavigateToHealthRecoveryCommand(SicknessType sicknessType, string analyticsNavigateWithWhat) : base(
      analyticsNavigateWithWhat)
    {
      _sicknessType = sicknessType;
    }

    protected override Type GetViewModelType() => typeof(HealthReportRecoveryViewModel);

    protected override string AnalyticsNavigateToWhat => "healthreportrecovery";

    /// <summary>
    /// Each call builds a fresh parameter that carries the stored sickness type, with CameFromHome
    /// set to true.
    /// </summary>
    protected override HealthReportRecoveryViewModelNavigationParameter GetNavigateParameter() =>
      new HealthReportRecoveryViewModelNavigationParameter {SicknessType = _sicknessType, CameFromHome = true};
  }
}
