/*
 * Runs work on the MAUI main thread. InvokeOnMainThread queues the action and returns without
 * waiting for it. InvokeOnMainThreadAsync returns a task that completes when the function's own
 * task does.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace MileFen.Core.Utils;

public static class ThreadHelper
{
    public static void InvokeOnMainThread(Action action)
    {
        MainThread.BeginInvokeOnMainThread(action);
    }

    public static Task InvokeOnMainThreadAsync(Func<Task> function)
    {
        return MainThread.InvokeOnMainThreadAsync(function);
    }
}
