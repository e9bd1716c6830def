// Stands in for MvvmCross (MvvmCross.Base): main-thread dispatching. The platform part sets or
// registers the real dispatcher; without one, work runs inline on the calling thread.
using MvvmCross.Logging;
using System;
using System.Threading.Tasks;
using MvvmCross.IoC;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
        bool IsOnMainThread { get; }
    }

    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }

    /// <summary>Base of dispatchers: ExecuteOnMainThreadAsync is built on RequestMainThreadAction.</summary>
    public abstract class MvxMainThreadAsyncDispatcher : IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
    {
        public abstract bool RequestMainThreadAction(Action action, bool maskExceptions = true);
        public abstract bool IsOnMainThread { get; }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
            {
                ExceptionMaskedAction(action, maskExceptions);
                return Task.CompletedTask;
            }
            var tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            RequestMainThreadAction(() =>
            {
                try
                {
                    action();
                    tcs.TrySetResult(null);
                }
                catch (Exception ex)
                {
                    if (maskExceptions)
                    {
                        MvxLog.Warn("Exception masked on main thread: " + ex);
                        tcs.TrySetResult(null);
                    }
                    else
                    {
                        tcs.TrySetException(ex);
                    }
                }
            }, false);
            return tcs.Task;
        }

        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            Task inner = null;
            await ExecuteOnMainThreadAsync(() => { inner = action(); }, maskExceptions).ConfigureAwait(false);
            if (inner == null)
                return;
            try
            {
                await inner.ConfigureAwait(false);
            }
            catch (Exception ex) when (maskExceptions)
            {
                MvxLog.Warn("Exception masked on main thread: " + ex);
            }
        }

        public static void ExceptionMaskedAction(Action action, bool maskExceptions)
        {
            try
            {
                action();
            }
            catch (Exception ex) when (maskExceptions)
            {
                MvxLog.Warn("Exception masked on main thread: " + ex);
            }
        }
    }

    /// <summary>Runs everything at once on the calling thread (the default without a platform).</summary>
    public class MvxInlineMainThreadDispatcher : MvxMainThreadAsyncDispatcher
    {
        public override bool IsOnMainThread => true;

        public override bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            ExceptionMaskedAction(action, maskExceptions);
            return true;
        }
    }

    /// <summary>Finds the current dispatcher: the one set here, else the one registered in IoC, else inline.</summary>
    public static class MvxMainThreadDispatcher
    {
        private static readonly MvxInlineMainThreadDispatcher _inline = new MvxInlineMainThreadDispatcher();

        /// <summary>Settable dispatcher; the platform setup sets it (it is also registered in IoC).</summary>
        public static IMvxMainThreadAsyncDispatcher Instance { get; set; }

        public static IMvxMainThreadAsyncDispatcher Current
        {
            get
            {
                if (Instance != null)
                    return Instance;
                if (Mvx.IoCProvider.TryResolve<IMvxMainThreadAsyncDispatcher>(out var registered))
                    return registered;
                return _inline;
            }
        }

        /// <summary>Runs the action on the main thread: inline when already there, else queued.</summary>
        public static void Run(Action action, bool maskExceptions = true)
        {
            if (Current is IMvxMainThreadDispatcher sync)
            {
                if (sync.IsOnMainThread)
                    MvxMainThreadAsyncDispatcher.ExceptionMaskedAction(action, maskExceptions);
                else
                    sync.RequestMainThreadAction(action, maskExceptions);
                return;
            }
            _ = Current.ExecuteOnMainThreadAsync(action, maskExceptions);
        }

        public static Task RunAsync(Action action, bool maskExceptions = true) => Current.ExecuteOnMainThreadAsync(action, maskExceptions);
    }

    /// <summary>Base for objects that marshal work to the main thread.</summary>
    public abstract class MvxMainThreadDispatchingObject
    {
        protected void InvokeOnMainThread(Action action, bool maskExceptions = true)
            => MvxMainThreadDispatcher.Run(action, maskExceptions);

        protected Task InvokeOnMainThreadAsync(Action action, bool maskExceptions = true)
            => MvxMainThreadDispatcher.RunAsync(action, maskExceptions);
    }
}
