/*
 * Builds a navigation to the vacancies tab bar sub view model, passing a parameter that names
 * which tab sub view model to open. The base class receives the analytics context string from the
 * caller. This class supplies the target type, the parameter and the fixed "vacancies" target
 * label.
 */
using System;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    public class NavigateToVacanciesCommand : AbstractNavigateToCommand<VacancyTabsNavigationParameter>
    {
        private readonly VacanciesTabType _tabType;

        public NavigateToVacanciesCommand(VacanciesTabType tabType, string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
        {
            _tabType = tabType;
        }
        
        protected override Type GetViewModelType()
        {
            return typeof(VacanciesTabBarSubViewModel);
        }

        protected override VacancyTabsNavigationParameter GetNavigateParameter()
        {
            return new VacancyTabsNavigationParameter
            {
                Type = GetVacanciesTabType()
            };
        }

        protected override string AnalyticsNavigateToWhat => "vacancies";
        
        private Type GetVacanciesTabType()
        {
            // Maps each enum member to its tab sub view model type. Any value outside the three
            // members, such as a cast integer, falls back to the result tab.
            switch (_tabType)
            {
                case VacanciesTabType.Result:
                    return typeof(VacanciesResultSubViewModel);
                case VacanciesTabType.Personalized:
                    return typeof(VacanciesPersonalizedSubViewModel);
                case VacanciesTabType.MyApplications:
                    return typeof(VacanciesMyApplicationsSubViewModel);
                default:
                    return typeof(VacanciesResultSubViewModel);
            }
        }

        public enum VacanciesTabType
        {
            Result,
            Personalized,
            MyApplications
        }
    }
}
