/*
 * Navigation parameter for the inbox tab bar, adding nothing to its base.
 */
using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Code.Inbox.InboxTabBar
{
    public class InboxTabsNavigationParameter : TabBarNavigationParameters
    {
    }
}
