// Stands in for Xamarin.Essentials.MainThread: hands on to the Microsoft.Maui.ApplicationModel.MainThread stand-in,
// so one dispatcher hook (set by the Android stand-in's main looper) serves both libraries.
using System;
using System.Threading.Tasks;
using MauiMainThread = Microsoft.Maui.ApplicationModel.MainThread;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => MauiMainThread.IsMainThread;

        public static void BeginInvokeOnMainThread(Action action) => MauiMainThread.BeginInvokeOnMainThread(action);

        public static Task InvokeOnMainThreadAsync(Action action) => MauiMainThread.InvokeOnMainThreadAsync(action);

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => MauiMainThread.InvokeOnMainThreadAsync(func);

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => MauiMainThread.InvokeOnMainThreadAsync(funcTask);

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => MauiMainThread.InvokeOnMainThreadAsync(funcTask);
    }
}
