/*
 * Opens the finances tab bar on a chosen tab: Payments, Payslips or Annual Statements. The
 * constructor stores the tab type and resolves a screen tracker, and GetNavigateParameter maps the
 * tab type to that tab's sub view model type. Navigate checks the tracker's current screen name.
 * If a finances tab is already showing, it asks the MvvmCross navigation service to switch pages
 * with a presentation hint instead of pushing the tab bar again. Otherwise it runs the base
 * navigation with the parameter.
 */
using MvvmCross.Navigation;
using MvvmCross.Presenters.Hints;
using MeltaVo.Core.Code.Finances.FinancesTabBar;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Utils;
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToFinancesCommand : AbstractNavigateToCommand<FinancesTabsNavigationParameter>
  {
    public NavigateToFinancesCommand(FinancesTabType tabType, string analyticsNavigateWithWhat) : base(
      analyticsNavigateWithWhat)
    {
      _tabType = tabType;
      _screenTracker = DependencyUtils.Resolve<IScreenTracker>();
    }

    protected override Type GetViewModelType()
    {
      return typeof(FinancesTabBarSubViewModel);
    }

    protected override FinancesTabsNavigationParameter GetNavigateParameter()
    {
      return new FinancesTabsNavigationParameter {Type = GetFinancesTabType()};
    }

    private Type GetFinancesTabType()
    {
      switch (_tabType)
      {
        case FinancesTabType.Payments:
          return typeof(PaymentsSubViewModel);
        case FinancesTabType.Payslips:
          return typeof(PayslipsSubViewModel);
        case FinancesTabType.AnnualStatements:
          return typeof(AnnualStatementsSubViewModel);
      }

      // Any tab type not listed above falls back to the Payments tab.
      return typeof(PaymentsSubViewModel);
    }

    protected override async Task Navigate()
    {
      FinancesTabsNavigationParameter navigationParameter = GetNavigateParameter();
      if (navigationParameter == null)
      {
        await base.Navigate();
        return;
      }

      // With no tracker, currentScreenName is null and matches no name, so the full base
      // navigation runs.
      var currentScreenName = _screenTracker?.CurrentMostDetailedSubViewModelAnalyticsComponentName();
      if (currentScreenName == "financespayment" ||
          currentScreenName == "financespayslip" ||
          currentScreenName == "financesannualstatement")
      {
        var simpleNavigationService = DependencyUtils.Resolve<IMvxNavigationService>();
        await simpleNavigationService?.ChangePresentation(new MvxPagePresentationHint(GetFinancesTabType()));
      }
      else
      {
        await base.Navigate();
      }
    }

    protected override string AnalyticsNavigateToWhat => "finances";

    public enum FinancesTabType
    {
      Payments,
      Payslips,
      AnnualStatements
    }

    private readonly FinancesTabType _tabType;
    private readonly IScreenTracker _screenTracker;
  }
}
