using System.Collections.Generic;
using MeltaVo.Core.Code.Common.Services.Navigation.AppLinks;

namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Sends events and screen views for analytics.
    /// </summary>
    public interface IAnalyticsService
    {
        void SendEvent(string eventName, Dictionary<string, object> parameters);

        void SendScreenView(string screenName);

        void SendAppLinkStart(AppLinkInput appLinkInput);

        Dictionary<string, string> GetUtmTags();

        void SetUserLevelCustomDimensions(Dictionary<string, string> customDimensions);
    }
}
