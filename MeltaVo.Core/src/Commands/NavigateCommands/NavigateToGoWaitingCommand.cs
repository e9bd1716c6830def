/*
 * Opens the waiting-for-job screen by giving the base navigation the GoWaitingSubViewModel type,
 * and logs "waitingforjob" as the analytics target.
 */
using MeltaVo.Core.SubViewModels.GoJob.GoJobSubViewModels;
using System;
namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToGoWaitingCommand : AbstractNavigateToCommand
  {
    public NavigateToGoWaitingCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
    {
    }

    protected override string AnalyticsNavigateToWhat => "waitingforjob";

    protected override Type GetViewModelType()
    {
      return typeof(GoWaitingSubViewModel);
    }
  }
}
