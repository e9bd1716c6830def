/*
 * Opens the inbox tab bar on the General or the Planning tab. The chosen screen type decides two
 * things: the tab's sub view model, which is sent in a new InboxTabsNavigationParameter on each
 * navigation, and the analytics name.
 */
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using System;

namespace MeltaVo.Core.Commands.NavigateCommands
{
  public class NavigateToInboxCommand : AbstractNavigateToCommand<InboxTabsNavigationParameter>
  {
    private readonly InboxScreenType _inboxScreenType;

    public NavigateToInboxCommand(InboxScreenType inboxScreenType, string analyticsNavigateWithWhat) : base(
      analyticsNavigateWithWhat)
    {
      _inboxScreenType = inboxScreenType;
    }

    protected override Type GetViewModelType()
    {
      return typeof(InboxTabBarViewModel);
    }

    protected override InboxTabsNavigationParameter GetNavigateParameter()
    {
      var navigationParameter = new InboxTabsNavigationParameter();
      navigationParameter.Type = GetSubViewModelType();
      return navigationParameter;
    }

    private Type GetSubViewModelType()
    {
      switch (_inboxScreenType)
      {
        case InboxScreenType.General:
          return typeof(InboxGeneralViewModel);
        case InboxScreenType.Planning:
          return typeof(InboxPlanningViewModel);
      }

      // Any value outside the enum's two members falls back to the General tab.
      return typeof(InboxGeneralViewModel);
    }

    protected override string AnalyticsNavigateToWhat
    {
      get
      {
        switch (_inboxScreenType)
        {
          case InboxScreenType.General:
            return "inboxgeneral";

          case InboxScreenType.Planning:
            return "inboxplanning";
        }

        // Matches the fallback in GetSubViewModelType, so unknown types are logged as the general
        // inbox.
        return "inboxgeneral";
      }
    }

    public enum InboxScreenType
    {
      General,
      Planning
    }
  }
}
