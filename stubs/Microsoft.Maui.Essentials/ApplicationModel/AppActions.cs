// Stands in for Microsoft.Maui.ApplicationModel.AppActions (Microsoft.Maui.Essentials): home-screen shortcuts.
// SetAsync keeps and logs the list; the Android part raises OnAppAction for the intent a tapped shortcut sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.Maui.ApplicationModel
{
    public class AppAction
    {
        public AppAction(string id, string title, string subtitle = null, string icon = null)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Subtitle = subtitle;
            Icon = icon;
        }

        public string Id { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Icon { get; set; }
    }

    public class AppActionEventArgs : EventArgs
    {
        public AppActionEventArgs(AppAction appAction)
        {
            AppAction = appAction;
        }

        public AppAction AppAction { get; }
    }

    public static class AppActions
    {
        private static List<AppAction> _actions = new List<AppAction>();

        public static event EventHandler<AppActionEventArgs> OnAppAction;

        /// <summary>
        /// The list is only kept here, unlike Essentials, which registers the actions with the
        /// launcher as home-screen shortcuts.
        /// </summary>
        public static Task SetAsync(IEnumerable<AppAction> actions)
        {
            _actions = actions?.ToList() ?? new List<AppAction>();
            DeviceLog.Write("AppActions", "set " + string.Join(", ", _actions.Select(a => a.Id)));
            return Task.CompletedTask;
        }

        internal static void InvokeOnAppAction(object sender, AppAction appAction) => OnAppAction?.Invoke(sender, new AppActionEventArgs(appAction));
    }
}
