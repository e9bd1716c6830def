// Stands in for Xamarin.Essentials Browser, Launcher, Email, AppActions: hand on to the Microsoft.Maui.Essentials
// stand-ins (no device here: they log what would open and return). The Xamarin file and request types derive from
// the Maui ones, so the app can pass them where the Maui types are expected.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Maui = Microsoft.Maui.ApplicationModel;
using MauiCommunication = Microsoft.Maui.ApplicationModel.Communication;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode { SystemPreferred = 0, External = 1 }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode) => Maui.Browser.OpenAsync(uri, (Maui.BrowserLaunchMode)launchMode);

        public static Task<bool> OpenAsync(Uri uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode) => Maui.Browser.OpenAsync(uri, (Maui.BrowserLaunchMode)launchMode);
    }

    public class ReadOnlyFile : Microsoft.Maui.Storage.ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) : base(fullPath) { }

        public ReadOnlyFile(string fullPath, string contentType) : base(fullPath, contentType) { }
    }

    public class OpenFileRequest : Maui.OpenFileRequest
    {
        public OpenFileRequest() { }

        public OpenFileRequest(string title, ReadOnlyFile file) : base(title, file) { }
    }

    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri) => Maui.Launcher.CanOpenAsync(uri);

        public static Task OpenAsync(string uri) => Maui.Launcher.OpenAsync(uri);

        public static Task OpenAsync(Uri uri) => Maui.Launcher.OpenAsync(uri);

        public static Task OpenAsync(OpenFileRequest request) => Maui.Launcher.OpenAsync(request);

        public static Task<bool> TryOpenAsync(string uri) => Maui.Launcher.TryOpenAsync(uri);
    }

    public class EmailMessage : MauiCommunication.EmailMessage
    {
        public EmailMessage() { }

        public EmailMessage(string subject, string body, params string[] to) : base(subject, body, to) { }
    }

    public static class Email
    {
        public static Task ComposeAsync() => MauiCommunication.Email.ComposeAsync();

        public static Task ComposeAsync(EmailMessage message) => MauiCommunication.Email.ComposeAsync(message);

        public static Task ComposeAsync(string subject, string body, params string[] to) => MauiCommunication.Email.ComposeAsync(subject, body, to);
    }

    public class AppAction
    {
        public AppAction(string id, string title, string subtitle = null, string icon = null)
        {
            Id = id;
            Title = title;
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
        static AppActions()
        {
            // One source of shortcut picks: the Maui stand-in's AppActions.Invoke raises this event too.
            Maui.AppActions.OnAppAction += (sender, e) =>
                OnAppAction?.Invoke(sender, new AppActionEventArgs(
                    e.AppAction == null ? null : new AppAction(e.AppAction.Id, e.AppAction.Title, e.AppAction.Subtitle, e.AppAction.Icon)));
        }

        public static event EventHandler<AppActionEventArgs> OnAppAction;

        public static async Task<IEnumerable<AppAction>> GetAsync() =>
            (await Maui.AppActions.GetAsync()).Select(a => new AppAction(a.Id, a.Title, a.Subtitle, a.Icon)).ToList();

        public static Task SetAsync(params AppAction[] actions) => SetAsync((IEnumerable<AppAction>)actions);

        public static Task SetAsync(IEnumerable<AppAction> actions) =>
            Maui.AppActions.SetAsync((actions ?? Enumerable.Empty<AppAction>()).Select(a => new Maui.AppAction(a.Id, a.Title, a.Subtitle, a.Icon)));
    }
}
