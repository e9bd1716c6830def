// Stands in for Microsoft.Maui.ApplicationModel.MainThread (Microsoft.Maui.Essentials), which throws on plain net10.0.
// Work is handed to a settable dispatcher (the Android stand-in's main looper sets it); with none set it runs inline.
using System;
using System.Threading.Tasks;

namespace Microsoft.Maui.ApplicationModel
{
    public static class MainThread
    {
        /// <summary>Posts an action to the main thread. Null: run inline on the calling thread.</summary>
        public static Action<Action> Dispatcher { get; set; }

        /// <summary>Tells whether the calling thread is the main thread. Null: every thread counts as main.</summary>
        public static Func<bool> IsMainThreadCheck { get; set; }

        public static bool IsMainThread => Dispatcher == null || IsMainThreadCheck == null || IsMainThreadCheck();

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var dispatcher = Dispatcher;
            if (dispatcher == null || IsMainThread)
                action();
            else
                dispatcher(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync<object>(new Func<object>(() => { action(); return null; }));
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (IsMainThread)
            {
                try { return Task.FromResult(func()); }
                catch (Exception e) { return Task.FromException<T>(e); }
            }
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Dispatcher(() =>
            {
                try { tcs.TrySetResult(func()); }
                catch (Exception e) { tcs.TrySetException(e); }
            });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            return InvokeOnMainThreadAsync<object>(async () => { await funcTask().ConfigureAwait(false); return null; });
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (IsMainThread)
            {
                try { return funcTask(); }
                catch (Exception e) { return Task.FromException<T>(e); }
            }
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Dispatcher(async () =>
            {
                try { tcs.TrySetResult(await funcTask()); }
                catch (Exception e) { tcs.TrySetException(e); }
            });
            return tcs.Task;
        }
    }
}
