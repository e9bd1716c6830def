/*
 * Navigation command whose only specifics are the target view model, AccountSettingsViewModel, and
 * the analytics target name "accountsettings". The analytics origin given to the constructor is
 * handed straight to the base command.
 */
using System;
using MvvmCross;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Account.AccountSettings;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    public class NavigateToAccountSettingsCommand : AbstractNavigateToCommand
    {
        public NavigateToAccountSettingsCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
        { }

        protected override Type GetViewModelType()
        {
            return typeof(AccountSettingsViewModel);
        }

        protected override string AnalyticsNavigateToWhat => "accountsettings";
    }
}
