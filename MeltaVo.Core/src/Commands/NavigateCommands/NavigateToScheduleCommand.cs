/*
 * Opens the schedule tab bar on either the overview tab or the extra shifts tab. Each navigation
 * builds a new ScheduleTabsNavigationParameter holding the tab's sub view model type. It also
 * carries the optional tab parameters given to the constructor, which are passed through unchanged
 * for the tab to use. The same screen type also picks the analytics name.
 */
using System;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToScheduleCommand : AbstractNavigateToCommand<ScheduleTabsNavigationParameter>
  {
    public NavigateToScheduleCommand(ScheduleScreenType scheduleType, string analyticsNavigateWithWhat,
      NavigationParameters tabNavigationParameters = null) : base(analyticsNavigateWithWhat)
    {
      _scheduleScreenType = scheduleType;
      // This may be null; it is forwarded as given.
      _tabNavigationParameters = tabNavigationParameters;
    }

    protected override Type GetViewModelType()
    {
      return typeof(ScheduleTabBarViewModel);
    }

    protected override ScheduleTabsNavigationParameter GetNavigateParameter()
    {
      return new ScheduleTabsNavigationParameter
      {
        Type = GetSubViewModelType(),
        TabNavigationParameters = _tabNavigationParameters
      };
    }

    protected override string AnalyticsNavigateToWhat
    {
      get
      {
        switch (_scheduleScreenType)
        {
          case ScheduleScreenType.ExtraShifts:
            return "extrashifts";
          case ScheduleScreenType.Overview:
            return "scheduleoverview";
        }

        // Screen types not handled above are logged as the overview.
        return "scheduleoverview";
      }
    }

    private Type GetSubViewModelType()
    {
      switch (_scheduleScreenType)
      {
        case ScheduleScreenType.ExtraShifts:
          return typeof(ScheduleExtraShiftsSubViewModel);
        case ScheduleScreenType.Overview:
          return typeof(ScheduleOverviewViewModel);
      }

      // Unknown screen types open the overview tab, which matches the analytics fallback.
      return typeof(ScheduleOverviewViewModel);
    }


    private MeltaVo.Core.Factories.NavigationParameters _tabNavigationParameters;
    private readonly ScheduleScreenType _scheduleScreenType;

    public enum ScheduleScreenType
    {
      Overview,
      ExtraShifts
    }
  }
}
