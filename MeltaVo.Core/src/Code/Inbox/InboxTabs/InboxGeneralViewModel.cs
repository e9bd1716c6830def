/*
 * The General inbox tab. All of its behaviour comes from InboxBaseViewModel; this class supplies
 * only the General group type and its analytics screen name, which GetAnalyticsComponentName
 * returns.
 */
using MeltaVo.Core.Code.Inbox.Common;

using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MeltaVo.Core.Code.Inbox.InboxTabBar;

namespace MeltaVo.Core.Code.Inbox.InboxTabs
{
    public class InboxGeneralViewModel : InboxBaseViewModel
    {
        protected override InboxMessageGroupType TabType => InboxMessageGroupType.General;

        public static string AnalyticsComponentName = ScreenAnalytics.InboxGeneral;
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }
    }
}
