using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Extensions
{
    public static class TaskExtensions
    {
        public static Task CompletedTask => Task.CompletedTask;

        /// <summary>
        /// Lets a task run on without awaiting it; a failure is only traced.
        /// </summary>
        public static void Forget(this Task task)
        {
            task?.ContinueWith(t => LogTrace.TaggedTrace(nameof(TaskExtensions), "Forgotten task failed", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
