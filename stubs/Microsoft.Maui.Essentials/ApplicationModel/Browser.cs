// Stands in for Microsoft.Maui.ApplicationModel.Browser (Microsoft.Maui.Essentials): there is no browser here;
// it logs the page it would open and reports success.
using System;
using System.Threading.Tasks;

namespace Microsoft.Maui.ApplicationModel
{
    public enum BrowserLaunchMode { SystemPreferred = 0, External = 1 }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            DeviceLog.Write("Browser", $"open {uri.AbsoluteUri} ({launchMode})");
            return Task.FromResult(true);
        }
    }
}
