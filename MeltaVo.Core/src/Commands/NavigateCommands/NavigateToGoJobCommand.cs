/*
 * Opens the Go tab bar on either the job overview tab or the my jobs tab. Any caller-supplied
 * GoTabsNavigationParameter is kept, but its Type is overwritten with the tab's sub view model
 * type. The constructor stores the job type and resolves a screen tracker. Navigate reads the
 * tracker's current screen name. When "myjobs" or "joboverview" is already shown, it switches
 * pages through an MvvmCross presentation hint; otherwise it runs the base navigation, which
 * pushes the tab bar with the parameter.
 */
using MvvmCross.Navigation;
using MvvmCross.Presenters.Hints;
using MeltaVo.Core.Code.Go;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Utils;
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToGoJobCommand : AbstractNavigateToCommand<GoTabsNavigationParameter>
  {
    public NavigateToGoJobCommand(GoJobType goType, string analyticsNavigateWithWhat,
      NavigationParameters parameters = null) : base(analyticsNavigateWithWhat)
    {
      _goType = goType;
      _screenTracker = DependencyUtils.Resolve<IScreenTracker>();
      if (parameters is GoTabsNavigationParameter navigationParameters)
      {
        _navigationParameter = navigationParameters;
      }
    }


    protected override Type GetViewModelType()
    {
      return typeof(GoTabBarSubViewModel);
    }

    protected override GoTabsNavigationParameter GetNavigateParameter()
    {
      var jobType = GetJobType();
      if (_navigationParameter == null)
      {
        // The parameter is created on first use and kept in the field, so repeated calls reuse and
        // update the same object.
        _navigationParameter = new GoTabsNavigationParameter();
      }

      _navigationParameter.Type = jobType;
      return _navigationParameter;
    }

    private Type GetJobType()
    {
      switch (_goType)
      {
        case GoJobType.JobOverview:
          return typeof(GoJobOverviewSubViewModel);
        case GoJobType.MyJobs:
          return typeof(GoMyJobsSubViewModel);
      }

      // Any other job type targets the tab bar type itself rather than one of its tabs.
      return typeof(GoTabBarSubViewModel);
    }

    protected override string AnalyticsNavigateToWhat
    {
      get
      {
        switch (_goType)
        {
          case GoJobType.JobOverview:
            return "joboverview";
          case GoJobType.MyJobs:
            return "myjobs";
        }

        // Other job types are reported as "gojob".
        return "gojob";
      }
    }

    protected override async Task Navigate()
    {
      var navigationParameter = GetNavigateParameter();
      if (navigationParameter == null)
      {
        await base.Navigate();
        return;
      }

      var currentScreenName = _screenTracker?.CurrentMostDetailedSubViewModelAnalyticsComponentName();
      if (currentScreenName == "myjobs" || currentScreenName == "joboverview")
      {
        var simpleNavigationService = DependencyUtils.Resolve<IMvxNavigationService>();
        await simpleNavigationService?.ChangePresentation(new MvxPagePresentationHint(GetJobType()));
      }
      else
      {
        await base.Navigate();
      }
    }


    private GoTabsNavigationParameter _navigationParameter;
    private readonly GoJobType _goType;
    private readonly IScreenTracker _screenTracker;
  }
}
