/*
 * Opens the modal view model for the settings flow and passes the activation flow type as its
 * navigation parameter, so the modal starts in activation mode.
 */
using MeltaVo.Core.Code.Settings.SettingsGo.Common;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate;
using System;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    public class NavigateToActivateGoPopupCommand : AbstractNavigateToCommand<GoSettingsPopupFlowType>
    {
        public NavigateToActivateGoPopupCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat) { }

        protected override Type GetViewModelType()
        {
            return typeof(SettingsGoMainModalViewModel);
        }

        /// <summary>
        /// Constant, so the parameter route of the base class is always taken, never the null
        /// fallback.
        /// </summary>
        protected override GoSettingsPopupFlowType GetNavigateParameter()
        {
            return GoSettingsPopupFlowType.Activation;
        }

        /// <summary>
        /// Reported as the analytics action for this command.
        /// </summary>
        protected override string AnalyticsNavigateToWhat
        {
            get { return $@"gosettingspopup"; }
        }
    }
}
