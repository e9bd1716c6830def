/*
 * Opens the my agreements overview, handing MyAgreementsSubViewModel to the base navigation and
 * logging "myagreementsoverview" as the analytics target.
 */
using MeltaVo.Core.Code.MyAgreements.MyAgreementsOverview;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToMyAgreementsCommand : AbstractNavigateToCommand
  {
    public NavigateToMyAgreementsCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(MyAgreementsSubViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "myagreementsoverview";
  }
}
