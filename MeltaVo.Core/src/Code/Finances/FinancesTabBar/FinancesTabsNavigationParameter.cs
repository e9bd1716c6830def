/*
 * An empty subclass that reuses TabBarNavigationParameters for the finance tab bar.
 */
using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Code.Finances.FinancesTabBar
{
    public class FinancesTabsNavigationParameter : TabBarNavigationParameters
    {
    }
}
