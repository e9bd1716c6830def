// Part of the stand-in for Microsoft.Maui.Essentials: the device APIs (browser, launcher, e-mail, dialer, share,
// app actions, pickers) have no device here; they record what they would have done in this log and return.
using System;
using System.Collections.Generic;

namespace Microsoft.Maui
{
    public static class DeviceLog
    {
        private static readonly List<string> _entries = new List<string>();

        /// <summary>Raised for every entry (e.g. a host prints them).</summary>
        public static event Action<string> Logged;

        public static IReadOnlyList<string> Entries
        {
            get { lock (_entries) return _entries.ToArray(); }
        }

        public static void Clear()
        {
            lock (_entries) _entries.Clear();
        }

        public static void Write(string api, string what)
        {
            var entry = api + ": " + what;
            lock (_entries) _entries.Add(entry);
            System.Diagnostics.Trace.WriteLine(entry, "device");
            Logged?.Invoke(entry);
        }
    }
}
