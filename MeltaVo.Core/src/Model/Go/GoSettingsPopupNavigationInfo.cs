/*
 * Navigation payload telling a Go settings popup which flow to run and whether it was opened from
 * the menu. Both values are set once in the constructor.
 */
using MvvmCross.Commands;
using MeltaVo.Core.ViewModels;

namespace MeltaVo.Core.Model.Go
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
