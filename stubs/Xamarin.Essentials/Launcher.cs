// Stands in for Xamarin.Essentials Browser, Launcher, Email, AppActions: the first three hand on to the Microsoft.Maui.Essentials
// stand-ins (no device here: they log what would open and return); no shortcut is picked here, so OnAppAction is never
// raised. The Xamarin file and request types derive from the Maui ones, so the app can pass them where the Maui
// types are expected.
using System;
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
    }

    public class ReadOnlyFile : Microsoft.Maui.Storage.ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) : base(fullPath) { }
    }

    public class OpenFileRequest : Maui.OpenFileRequest
    {
        public OpenFileRequest() { }
    }

    public static class Launcher
    {
        public static Task OpenAsync(OpenFileRequest request) => Maui.Launcher.OpenAsync(request);
    }

    public class EmailMessage : MauiCommunication.EmailMessage
    {
        public EmailMessage() { }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message) => MauiCommunication.Email.ComposeAsync(message);
    }

    public class AppAction
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
    }

    public class AppActionEventArgs : EventArgs
    {
        public AppAction AppAction { get; }
    }

    public static class AppActions
    {
        public static event EventHandler<AppActionEventArgs> OnAppAction;
    }
}
