// Stands in for Xamarin.Essentials.MainThread: hands on to the Microsoft.Maui.ApplicationModel.MainThread stand-in,
// so one dispatcher hook (set by the Android stand-in's main looper) serves both libraries.
using System;
using System.Threading.Tasks;
using MauiMainThread = Microsoft.Maui.ApplicationModel.MainThread;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static Task InvokeOnMainThreadAsync(Action action) => MauiMainThread.InvokeOnMainThreadAsync(action);
    }
}
