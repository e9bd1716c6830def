// Stands in for Microsoft.Maui.ApplicationModel.AppActions (Microsoft.Maui.Essentials): home-screen shortcuts.
// SetAsync keeps and logs the list; a test (or the host) raises OnAppAction through Invoke.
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

        public static bool IsSupported => true;

        public static event EventHandler<AppActionEventArgs> OnAppAction;

        public static Task<IEnumerable<AppAction>> GetAsync() => Task.FromResult<IEnumerable<AppAction>>(_actions.ToArray());

        public static Task SetAsync(params AppAction[] actions) => SetAsync((IEnumerable<AppAction>)actions);

        public static Task SetAsync(IEnumerable<AppAction> actions)
        {
            _actions = actions?.ToList() ?? new List<AppAction>();
            DeviceLog.Write("AppActions", "set " + string.Join(", ", _actions.Select(a => a.Id)));
            return Task.CompletedTask;
        }

        /// <summary>Acts as the user picking a shortcut: raises OnAppAction for the action with this id.</summary>
        public static void Invoke(string id)
        {
            var action = _actions.FirstOrDefault(a => a.Id == id) ?? new AppAction(id, id);
            OnAppAction?.Invoke(null, new AppActionEventArgs(action));
        }
    }
}
