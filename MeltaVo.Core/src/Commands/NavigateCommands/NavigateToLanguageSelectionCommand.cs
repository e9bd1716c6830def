/*
 * Navigation command whose only specifics are the target view model, LanguageSettingsViewModel,
 * and the analytics target name "languagesettings". The analytics origin given to the constructor
 * is passed directly to the base command.
 */
using System;
using MvvmCross;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Account.AccountSettings;
using MeltaVo.Core.ViewModels.LanguageSettings;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    public class NavigateToLanguageSelectionCommand : AbstractNavigateToCommand
    {
        public NavigateToLanguageSelectionCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
        { }

        protected override Type GetViewModelType()
        {
            return typeof(LanguageSettingsViewModel);
        }

        protected override string AnalyticsNavigateToWhat => "languagesettings";
    }
}
