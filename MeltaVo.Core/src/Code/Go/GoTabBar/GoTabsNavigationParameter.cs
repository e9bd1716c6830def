using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Code.Go.GoTabBar
{
    /// <summary>
    /// Names the Go tab (job overview or my jobs) to open through Type.
    /// </summary>
    public class GoTabsNavigationParameter : TabBarNavigationParameters
    {
    }
}
