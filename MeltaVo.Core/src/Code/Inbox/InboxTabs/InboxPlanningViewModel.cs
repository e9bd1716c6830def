/*
 * The Planning inbox tab, which the tab bar creates only for users with the Iplan role. It takes
 * its behaviour from InboxBaseViewModel and supplies only the Planning group type and its
 * analytics screen name.
 */
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Services;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;

namespace MeltaVo.Core.Code.Inbox.InboxTabs
{
    public class InboxPlanningViewModel : InboxBaseViewModel
    {
        public static string AnalyticsComponentName => ScreenAnalytics.InboxPlanning;
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }
        protected override InboxMessageGroupType TabType => InboxMessageGroupType.Planning;
    }
}
