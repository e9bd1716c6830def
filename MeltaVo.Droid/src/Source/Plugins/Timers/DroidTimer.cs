using System;
using System.Diagnostics;
using MeltaVo.Core.Plugins.Timers;
using ITimer = MeltaVo.Core.Plugins.Timers.ITimer;

namespace MeltaVo.Droid.Source.Plugins.Timers
{
    /// <summary>
    /// Wraps System.Timers.Timer and adds pause and resume. A resume first runs a one-off interval
    /// for the remaining time, then goes back to the original interval.
    /// </summary>
    public class DroidTimer : ITimer
    {
        public event EventHandler Elapsed;

        private System.Timers.Timer timer;
        private Stopwatch _stopwatch;

        private double _timeLeftAfterPause;
        private double _intervalBeforePause;
        private double interval;
        private const string name = nameof(DroidTimer);

        private bool hasIntervalBeenSet = false;
        private bool isRunning = false;
        private bool _paused = false;
        private bool _resumedAfterPause = false;
        
        public DroidTimer()
        {
            timer = new System.Timers.Timer();
            timer.Elapsed += OnTimerElapse;
        }

        private void OnTimerElapse(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The Elapsed event runs on a thread-pool thread, not the UI thread.
            // Each tick starts a new interval, so the stopwatch measures from this tick.
            _stopwatch?.Restart();

            if (!AutoReset)
            {
                // this behaviour maintains the Timer's functionality as close to .NET behaviour as possible
                isRunning = false;
            }

            if (_resumedAfterPause)
            {
                _resumedAfterPause = false;

                // resumption finished, revert to previous settings
                // (_intervalBeforePause) used because Elapsed Event sets timer's interval to
                // _timeLeftAfterPause, instead of user set interval
                Stop();
                // This restores the interval from before the pause. It must run after Stop(),
                // because SetInterval throws while the timer is running.
                SetInterval(_intervalBeforePause);

                if (AutoReset)
                {
                    Start();
                }
            }

            Elapsed?.Invoke(this, new EventArgs());
        }

        public void SetInterval(double millis)
        {
            // The message says "0 or higher", but 0 is rejected too; the interval must be strictly
            // positive.
            if (millis <= 0) // user shouldn't be able to set to 0, otherwise Elapsed will fire continuously
            {
                throw new ArgumentException($"Set interval must be 0 or higher", nameof(millis));
            }

            if (isRunning)
            {
                throw new Exception($"Timer must be stopped before setting a new interval");
            }

            interval = millis;

            hasIntervalBeenSet = true;

            // toggle enabled true/false incase our Timer holds reference to timer interval,
            // Start will refresh the timer interval again when toggling it
            timer.Enabled = true;
            timer.Interval = millis;
            timer.Enabled = false;
        }

        public void Start()
        {
            if (!hasIntervalBeenSet)
            {
                throw new Exception($"Interval must be set before starting the timer");
            }

            isRunning = true;
            timer.Start();
            // The stopwatch starts after the timer, so Pause measures elapsed time from slightly
            // after the real start.
            _stopwatch = Stopwatch.StartNew();
        }

        public void Stop()
        {
            isRunning = false;
            timer.Stop();
            _stopwatch = null;
        }

        public void Dispose()
        {
            timer?.Dispose();

            timer = null;
            _stopwatch = null;
        }

        public void Pause()
        {
            if (isRunning && !_paused)
            {
                if (_stopwatch != null)
                {
                    // maintains .NET timer pausing event behaviour
                    // .NET timer pauses with the amount of time remaining until its interval is met
                    _timeLeftAfterPause = timer.Interval - _stopwatch.ElapsedMilliseconds;
                }

                if (_timeLeftAfterPause < 0)
                {
                    // maintains .NET timer pausing event behaviour
                    // events shouldn't fire when paused and Elapsed should be called once when timer is resumed
                    _timeLeftAfterPause = 0;
                }

                Stop();
                _paused = true;
            }
        }

        public void Resume()
        {
            if (_paused)
            {
                _paused = false;

                // A second pause before the one-off interval fires must not record the shortened
                // interval as the original one.
                if (!_resumedAfterPause)
                {
                    _resumedAfterPause = true;

                    // timer may have been set to pause with zero time left if Elapsed event
                    // happened to trigger on pause's Stop event
                    // avoid overwriting first _intervalBeforePause with 0 if set
                    _intervalBeforePause = timer.Interval;
                }

                // Uses at least 1 ms, because SetInterval rejects 0.
                SetInterval(Math.Max(_timeLeftAfterPause, 1));
                Start();
            }
        }

        public bool AutoReset
        {
            get
            {
                // context: Timer: fire continuously without requiring user code to re-enable the Timer
                return timer.AutoReset;
            }
            set
            {
                // context: Timer: fire continuously without requiring user code to re-enable the Timer
                timer.AutoReset = value;
            }
        }

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
        }

        public double TimeLeftAfterPause
        {
            // used for capturing and restoring state after app goes to background in iOS
            get
            {
                return _timeLeftAfterPause;
            }
            set
            {
                _timeLeftAfterPause = value;
                // Setting any positive value marks the timer as paused, so a later Resume()
                // restarts it with this remaining time.
                _paused = value > double.Epsilon;
            }
        }
    }
}
