/*
 * Opens the availability sub view model with no parameter and reports "availability" as the
 * analytics action.
 */
using System;
using MeltaVo.Core.SubViewModels.Availability;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    /// <summary>
    /// Inherits the permission check, the analytics send and parameterless navigation unchanged.
    /// </summary>
    public class NavigateToAvailabilityCommand : AbstractNavigateToCommand
    {
        public NavigateToAvailabilityCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat) { }
        
        protected override Type GetViewModelType()
        {
            return typeof(AvailabilitySubViewModel);
        }

        protected override string AnalyticsNavigateToWhat
        {
            get { return $@"availability"; }
        }
    }
}
