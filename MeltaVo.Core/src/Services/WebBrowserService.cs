using MvvmCross.Plugin.WebBrowser;
using MeltaVo.Core.Utils;
using System;

namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Opens pages through the MvvmCross browser task, adding a protocol where one is missing.
    /// </summary>
    public class WebBrowserService : IWebBrowserService
    {
        public void ShowWebPage(string url)
        {
            url = SanitizeUrl(url);
            var webBrowserTask = DependencyUtils.Resolve<IMvxWebBrowserTask>();

            try
            {
                // A failure to open the page is logged and swallowed, so callers never see an
                // exception.
                webBrowserTask.ShowWebPage(url);
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace("WebBrowserService", $"Exception occured when opening page for {url}. Type: {ex.GetType()}", ex);
            }
        }

        /// <summary>
        /// Check if the URL contains http. Not having the protocol
        /// in the URL could cause a crash in the WebBrowserTask.
        /// </summary>
        /// <param name="url">The URL to sanitize</param>
        /// <returns>A sanitized URL</returns>
        private string SanitizeUrl(string url)
        {
            if (!url.StartsWith("http", StringComparison.Ordinal))
            {
                url = url.Insert(0, "http://");
            }
            return url;
        }
    }
}
