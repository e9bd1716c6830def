/*
 * Declares analytics calls for named events with optional parameters, screen views, app link
 * starts, user-level custom dimensions and UTM tags, and key-based sends with optional overrides
 * in void and awaitable forms.
 */
using System.Collections.Generic;
using MeltaVo.Core.Code.Common.Services.Navigation.AppLinks;
using MeltaVo.Core.Model.Analytics;

namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Sends events and screen views for analytics.
    /// </summary>
    public interface IAnalyticsService
    {
        void SendEvent(string eventName, Dictionary<string, object> parameters = null);

        void SendScreenView(string screenName);

        void SendAppLinkStart(AppLinkInput appLinkInput);

        Dictionary<string, string> GetUtmTags();

        void SetUserLevelCustomDimensions(Dictionary<string, string> customDimensions);

        void SetUtmTags(Dictionary<string, string> utmTags);

        void Send(string key, AnalyticsOverrideDictionary overrideDictionary = null);

        /// <summary>
        /// SendAsync takes the same arguments as Send but returns a Task, so callers can await it.
        /// </summary>
        Task SendAsync(string key, AnalyticsOverrideDictionary overrideDictionary = null);
    }
}
