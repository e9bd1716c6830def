// Stands in for MvvmCross (MvvmCross.Commands): synchronous and asynchronous commands with
// can-execute, change notification and awaitable execution.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Logging;

namespace MvvmCross.Commands
{
    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>Raises CanExecuteChanged on the main thread (through the registered dispatcher).</summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null)
                return;
            MvxMainThreadDispatcher.Run(() => handler(this, EventArgs.Empty));
        }
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();
        public bool CanExecute() => CanExecute(null);
        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute();
        }
        public void Execute() => Execute(null);
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(MvxCommandParameter.Convert<T>(parameter));
        public bool CanExecute() => CanExecute(null);
        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);
        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute(MvxCommandParameter.Convert<T>(parameter));
        }
        public void Execute() => Execute(null);
        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                _execute(parameter);
        }
    }

    internal static class MvxCommandParameter
    {
        public static T Convert<T>(object parameter)
        {
            if (parameter == null)
                return default;
            if (parameter is T t)
                return t;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
                return (T)Enum.Parse(target, parameter.ToString());
            if (target == typeof(string))
                return (T)(object)parameter.ToString();
            return (T)System.Convert.ChangeType(parameter, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly object _syncRoot = new object();
        private readonly bool _allowConcurrentExecutions;
        private CancellationTokenSource _cts;
        private int _concurrentExecutions;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions = false)
        {
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public bool IsRunning => _concurrentExecutions > 0;

        /// <summary>
        /// Nothing in this stub ever cancels this source, whereas MvvmCross's async command base
        /// has a public Cancel method that does.
        /// </summary>
        protected CancellationToken CancelToken => _cts?.Token ?? CancellationToken.None;

        protected abstract bool CanExecuteImpl(object parameter);
        protected abstract Task ExecuteAsyncImpl(object parameter);

        public bool CanExecute() => CanExecute(null);

        public bool CanExecute(object parameter)
        {
            if (!_allowConcurrentExecutions && IsRunning)
                return false;
            return CanExecuteImpl(parameter);
        }

        public void Execute(object parameter)
        {
            // Fire and forget, as an ICommand is executed by a view; a failure is logged, not lost.
            ExecuteAsync(parameter, true).ContinueWith(
                t => MvxLog.Error("Unhandled exception in command: " + t.Exception?.GetBaseException()),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public void Execute() => Execute(null);

        protected async Task ExecuteAsync(object parameter, bool hideCanceledException)
        {
            if (!CanExecuteImpl(parameter))
                return;
            var started = false;
            lock (_syncRoot)
            {
                if (_allowConcurrentExecutions || _concurrentExecutions == 0)
                {
                    _concurrentExecutions++;
                    if (_cts == null)
                        _cts = new CancellationTokenSource();
                    started = true;
                }
            }
            if (!started)
                return;
            RaiseCanExecuteChanged();
            try
            {
                await ExecuteAsyncImpl(parameter).ConfigureAwait(true);
            }
            catch (OperationCanceledException) when (hideCanceledException)
            {
            }
            finally
            {
                lock (_syncRoot)
                {
                    _concurrentExecutions--;
                    if (_concurrentExecutions == 0)
                    {
                        _cts?.Dispose();
                        _cts = null;
                    }
                }
                RaiseCanExecuteChanged();
            }
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<CancellationToken, Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            _execute = _ => execute();
            _canExecute = canExecute;
        }

        protected override bool CanExecuteImpl(object parameter) => _canExecute == null || _canExecute();
        protected override Task ExecuteAsyncImpl(object parameter) => _execute(CancelToken) ?? Task.CompletedTask;

        public Task ExecuteAsync(object parameter = null) => ExecuteAsync(parameter, false);
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, CancellationToken, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            _execute = (p, _) => execute(p);
            _canExecute = canExecute;
        }

        protected override bool CanExecuteImpl(object parameter) => _canExecute == null || _canExecute(MvxCommandParameter.Convert<T>(parameter));
        protected override Task ExecuteAsyncImpl(object parameter) => _execute(MvxCommandParameter.Convert<T>(parameter), CancelToken) ?? Task.CompletedTask;

        public Task ExecuteAsync(T parameter) => ExecuteAsync((object)parameter, false);

        public void Execute(T parameter) => Execute((object)parameter);
        public bool CanExecute(T parameter) => CanExecute((object)parameter);
    }
}
