using System.Diagnostics;

namespace MeltaVo.Core.Utils
{
    /// <summary>
    /// Writes tagged trace lines (tag, message and, if given, the exception) to the trace listeners.
    /// </summary>
    public static class LogTrace
    {
        public static void TaggedTrace(string tag, string message, Exception e = null)
        {
            var line = e == null ? $"[{tag}] {message}" : $"[{tag}] {message} - {e}";
            Trace.WriteLine(line);
        }
    }
}
