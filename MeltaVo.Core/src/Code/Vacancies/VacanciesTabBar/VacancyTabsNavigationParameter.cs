/*
 * Names the tab view model type the vacancy tab bar opens first.
 */
using System;
using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Code.Vacancies.VacanciesTabBar;

public class VacancyTabsNavigationParameter : NavigationParameters
{
    public Type Type { get; set; }
}
