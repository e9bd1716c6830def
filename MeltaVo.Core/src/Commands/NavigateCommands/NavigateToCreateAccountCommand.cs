/*
 * Opens the account creation screen by handing the base navigation command the
 * AccountCreationViewModel type, and records "accountcreation" as the analytics target.
 */
using MeltaVo.Core.ViewModels.Account;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToCreateAccountCommand : AbstractNavigateToCommand
  {
    public NavigateToCreateAccountCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override Type GetViewModelType()
    {
      return typeof(AccountCreationViewModel);
    }

    protected override string AnalyticsNavigateToWhat => "accountcreation";
  }
}
