/*
 * Opens the pincode change view model with no parameter and reports "pincodechange" as the
 * analytics action.
 */
using System;
using MeltaVo.Core.ViewModels.Pincode;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    /// <summary>
    /// Inherits the permission check and analytics send from the base command.
    /// </summary>
    public class NavigateToChangePincodeCommand : AbstractNavigateToCommand
    {
        public NavigateToChangePincodeCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat) { }

        protected override Type GetViewModelType()
        {
            return typeof(PincodeChangeViewModel);
        }

        protected override string AnalyticsNavigateToWhat
        {
            get { return $@"pincodechange"; }
        }
    }
}
