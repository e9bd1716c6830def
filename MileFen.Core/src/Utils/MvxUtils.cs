using System;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace MileFen.Core.Utils;

public static class MvxUtils
{
    /// <summary>
    /// A null action gives a command that completes without doing anything.
    /// </summary>
    public static IMvxAsyncCommand CreateAsyncCommand(Action? action)
    {
        return new MvxAsyncCommand(async () => await Wrapper(action));
    }

    /// <summary>
    /// A null function gives a command that completes without doing anything.
    /// </summary>
    public static IMvxAsyncCommand CreateAsyncCommand(Func<Task>? execute)
    {
        return new MvxAsyncCommand(() => execute?.Invoke() ?? Task.CompletedTask);
    }

    /// <summary>
    /// Runs the action synchronously, so any exception it throws surfaces from the command.
    /// </summary>
    private static Task Wrapper(Action? action)
    {
        action?.Invoke();
        return Task.CompletedTask;
    }
}
