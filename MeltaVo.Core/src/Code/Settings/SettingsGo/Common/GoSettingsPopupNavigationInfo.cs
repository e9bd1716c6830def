/*
 * Holds which Go settings popup flow to run and whether navigation came from the menu; the
 * constructor sets both values once.
 */
namespace MeltaVo.Core.Code.Settings.SettingsGo.Common
{
    public class GoSettingsPopupNavigationInfo
    {
        public GoSettingsPopupNavigationInfo(GoSettingsPopupFlowType goSettingsPopupFlowType, bool navigationFromMenu)
        {
            GoSettingsPopupFlowType = goSettingsPopupFlowType;
            NavigationFromMenu = navigationFromMenu;
        }

        public GoSettingsPopupFlowType GoSettingsPopupFlowType { get; private set; }

        public bool NavigationFromMenu { get; private set; }
    }
}
