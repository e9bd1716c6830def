/*
 * Opens the schedule detail screen with the ScheduleDetailNavigationParameter passed to the
 * constructor, and reports it as "scheduledetails".
 */
using MeltaVo.Core.Code.Schedule.ScheduleDetail;
using MeltaVo.Core.Factories;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToScheduleDetailCommand : AbstractNavigateToCommand<ScheduleDetailNavigationParameter>
  {
    public NavigateToScheduleDetailCommand(string analyticsNavigateWithWhat,
      NavigationParameters navigationParameter = null) : base(analyticsNavigateWithWhat)
    {
      // A null parameter, or one of any other type, leaves the field null, and
      // GetNavigateParameter then hands that null to the base navigation.
      if (navigationParameter is ScheduleDetailNavigationParameter parameters)
      {
        _navigationParameter = parameters;
      }
    }

    protected override string AnalyticsNavigateToWhat => "scheduledetails";

    protected override ScheduleDetailNavigationParameter GetNavigateParameter()
    {
      return _navigationParameter;
    }

    protected override Type GetViewModelType()
    {
      return typeof(ScheduleDetailViewModel);
    }

    private ScheduleDetailNavigationParameter _navigationParameter;
  }
}
