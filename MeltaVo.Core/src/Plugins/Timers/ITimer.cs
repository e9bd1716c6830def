/*
 * Abstracts a disposable timer that raises Elapsed after an interval in milliseconds, with pause
 * and resume that keep TimeLeftAfterPause.
 */
using System;

namespace MeltaVo.Core.Plugins.Timers
{
    public interface ITimer : IDisposable
    {
        void Start();

        void Stop();

        void SetInterval(double millis);

        event EventHandler Elapsed;

        bool AutoReset { get; set; }

        bool IsRunning { get; }

        void Pause();

        void Resume();

        double TimeLeftAfterPause { get; set; }
    }
}
