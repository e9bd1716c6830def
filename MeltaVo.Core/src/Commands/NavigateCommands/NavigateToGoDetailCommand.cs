/*
 * Opens the Go detail screen with a caller-supplied GoDetailNavigationParameter, and reports it as
 * Go jobs detail or my jobs detail depending on the job type.
 */
using MeltaVo.Core.Code.Go;
using MeltaVo.Core.Code.Go.GoDetail;
using MeltaVo.Core.Factories;
using System;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToGoDetailCommand : AbstractNavigateToCommand<GoDetailNavigationParameter>
  {
    public NavigateToGoDetailCommand(string analyticsNavigateWithWhat, NavigationParameters parameters = null) : base(
      analyticsNavigateWithWhat)
    {
      // A null parameter, or one of any other type, is ignored and leaves the field null.
      if (parameters is GoDetailNavigationParameter navigationParameters)
      {
        _goDetailNavigationParameter = navigationParameters;
      }
    }

    protected override Type GetViewModelType()
    {
      return typeof(GoDetailViewModel);
    }

    protected override GoDetailNavigationParameter GetNavigateParameter()
    {
      return _goDetailNavigationParameter;
    }

    /// <summary>
    /// Gives "gojobsdetail" only for a JobOverview job; a null parameter or job falls through to
    /// "myjobsdetail".
    /// </summary>
    protected override string AnalyticsNavigateToWhat =>
      _goDetailNavigationParameter?.GoJob?.GoJobType == GoJobType.JobOverview ? "gojobsdetail" : "myjobsdetail";

    private readonly GoDetailNavigationParameter _goDetailNavigationParameter;
  }
}
