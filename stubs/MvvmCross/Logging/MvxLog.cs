// Stands in for MvvmCross (MvvmCross.Logging): a tiny trace writer used inside this replacement.
using System;

namespace MvvmCross.Logging
{
    public static class MvxLog
    {
        /// <summary>Where messages go; defaults to standard error. Set to null to silence.</summary>
        public static Action<string> Writer { get; set; } = m => Console.Error.WriteLine(m);

        public static void Warn(string message) => Writer?.Invoke("[mvx] " + message);
        public static void Error(string message) => Writer?.Invoke("[mvx] ERROR " + message);
    }
}
