// Stands in for MvvmCross (MvvmCross.ViewModels.MvxNotifyTask): a bindable wrapper around a Task
// that raises change notifications when the task completes and reports failures to a handler.
using MvvmCross.Logging;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    public class MvxNotifyTask : INotifyPropertyChanged
    {
        private readonly Action<Exception> _onException;

        protected MvxNotifyTask(Task task, Action<Exception> onException)
        {
            Task = task;
            _onException = onException;
            TaskCompleted = MonitorTaskAsync(task);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task Task { get; }
        public Task TaskCompleted { get; }

        public TaskStatus Status => Task.Status;
        public bool IsCompleted => Task.IsCompleted;
        public bool IsNotCompleted => !Task.IsCompleted;
        public bool IsSuccessfullyCompleted => Task.Status == TaskStatus.RanToCompletion;
        public bool IsCanceled => Task.IsCanceled;
        public bool IsFaulted => Task.IsFaulted;
        public AggregateException Exception => Task.Exception;
        public Exception InnerException => Exception?.InnerException;
        public string ErrorMessage => InnerException?.Message;

        private async Task MonitorTaskAsync(Task task)
        {
            try
            {
                if (task != null)
                    await task.ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                if (_onException != null)
                    _onException(ex);
                else
                    MvxLog.Warn("Unhandled exception in MvxNotifyTask: " + ex);
            }
            finally
            {
                NotifyProperties(task);
            }
        }

        protected virtual void NotifyProperties(Task task)
        {
            var handler = PropertyChanged;
            if (handler == null || task == null)
                return;
            void Raise(string name) => handler(this, new PropertyChangedEventArgs(name));
            MvxMainThreadDispatcher.Run(() =>
            {
                if (task.IsCanceled)
                {
                    Raise(nameof(Status));
                    Raise(nameof(IsCanceled));
                }
                else if (task.IsFaulted)
                {
                    Raise(nameof(Exception));
                    Raise(nameof(InnerException));
                    Raise(nameof(ErrorMessage));
                    Raise(nameof(Status));
                    Raise(nameof(IsFaulted));
                }
                else
                {
                    RaiseResult(Raise);
                    Raise(nameof(Status));
                    Raise(nameof(IsSuccessfullyCompleted));
                }
                Raise(nameof(IsCompleted));
                Raise(nameof(IsNotCompleted));
            });
        }

        protected virtual void RaiseResult(Action<string> raise) { }

        public static MvxNotifyTask Create(Task task, Action<Exception> onException = null)
            => new MvxNotifyTask(task, onException);

        public static MvxNotifyTask Create(Func<Task> asyncAction, Action<Exception> onException = null)
            => new MvxNotifyTask(RunSafely(asyncAction), onException);

        // A delegate that throws before its first await yields a faulted task, not a thrown exception.
        private static Task RunSafely(Func<Task> asyncAction)
        {
            try
            {
                return asyncAction() ?? Task.CompletedTask;
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }
        }
    }
}
