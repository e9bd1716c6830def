/*
 * Navigation command for GoSettingsViewModel that can carry an already fetched GoProfileResponse
 * as its typed navigation parameter. The profile is captured once, in the constructor.
 * GetNavigateParameter then wraps it in a new GoSettingsNavigationDataInfo each time it is asked.
 */
using System;
using MvvmCross;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services.Rest.Responses.Go;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Account.AccountSettings;
using MeltaVo.Core.ViewModels.Go;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    public class NavigateToGoSettingsCommand : AbstractNavigateToCommand<GoSettingsNavigationDataInfo>
    {
        private readonly GoProfileResponse response;
        public NavigateToGoSettingsCommand(string analyticsNavigateWithWhat)
        : base(analyticsNavigateWithWhat)
        { }
        public NavigateToGoSettingsCommand(string analyticsNavigateWithWhat, NavigationParameters parameters) : base(analyticsNavigateWithWhat)
        {
            // Parameters of any other type, or null, leave response null, so GetNavigateParameter
            // returns null and no profile travels with the navigation.
            if (parameters is GoSettingsNavigationDataInfo data)
            {
                response = data.NavigationInfo;
            }
        }
        protected override Type GetViewModelType()
        {
            return typeof(GoSettingsViewModel);
        }

        protected override GoSettingsNavigationDataInfo GetNavigateParameter()
        {
            if (response != null)
            {
                return new GoSettingsNavigationDataInfo
                {
                    NavigationInfo = response
                };
            }
            return null;
        }

        protected override string AnalyticsNavigateToWhat => "gosettings";
    }
}
