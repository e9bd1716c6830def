using Microsoft.Maui.ApplicationModel;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Utils
{
    /// <summary>
    /// Opens links in a browser and logs each attempt as an outbound-link analytics event.
    /// </summary>
    public static class BrowserUtils
    {
        /// <summary>
        ///     Opens a URL in a browser
        /// </summary>
        /// <returns>
        ///     true if the URL could be opened, false if opening wasn't successful neither with in-app browser nor with
        ///     external browser
        /// </returns>
        public static async Task<bool> OpenAsync(string url, string clickedText, BrowserLaunchMode browserLaunchMode = BrowserLaunchMode.SystemPreferred)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            
            try
            {
                // The event is sent before opening, so a tap is logged even when the browser then
                // fails; a missing analytics service skips logging.
                DependencyUtils.Resolve<IAnalyticsService>()?.SendEvent(AnalyticsEvents.event_tap_outbound_link, new Dictionary<string, object>()
                    {
                        { AnalyticsEvents.parameter_link_title, (clickedText ?? string.Empty) },
                        { AnalyticsEvents.parameter_link_url, (url ?? string.Empty) }
                    });
                await Browser.OpenAsync(url, browserLaunchMode);
                return true;
            }
            catch (Exception e) when (e is FeatureNotEnabledException || e is FeatureNotSupportedException)
            {
                // Only an External request gets a second try with SystemPreferred; other modes go
                // straight to returning false.
                if (browserLaunchMode == BrowserLaunchMode.External) // try system preferred browser
                {
                    try
                    {
                        await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
                        return true;
                    }
                    catch
                    {
                        // fallback
                    }
                }
            }

            return false;
        }
    }
}
