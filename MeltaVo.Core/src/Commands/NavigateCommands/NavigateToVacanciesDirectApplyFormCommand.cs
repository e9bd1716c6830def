/*
 * Supplies its base class with the direct apply form view model as the target and the fixed
 * analytics label "vacanciesdirectapplyform". The caller provides the navigate-with context
 * string.
 */
using System;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyForm;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    public class NavigateToVacanciesDirectApplyFormCommand : AbstractNavigateToCommand
    {
        public NavigateToVacanciesDirectApplyFormCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
        {
        }
        
        protected override Type GetViewModelType()
        {
            return typeof(VacanciesDirectApplyFormViewModel);
        }

        protected override string AnalyticsNavigateToWhat => "vacanciesdirectapplyform";
    }
}
