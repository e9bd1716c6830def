using MeltaVo.Core.Model.Support.Enums;
using System;
using System.Diagnostics;
using System.Timers;
using Timer = System.Timers.Timer;

namespace MeltaVo.Droid.Source.Views.Support
{
    /// <summary>
    /// AnimationData Class
    /// </summary>
    public class AnimationData : IDisposable
    {
        #region Variables

        /// <summary>
        /// The timer gives the finish callback; the stopwatch measures elapsed time so progress and
        /// pauses can be computed without asking the timer.
        /// </summary>
        private Timer timer;
        private Action<SupportState, int> mAnimationFinished;
        private Stopwatch stopwatch;
        private long timeRemaining;
        private double fullDuration;
        private bool isRunning;
        private bool isPaused;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationData" /> class.
        /// </summary>
        /// <param name="animationFinished"></param>
        /// <param name="duration"></param>
        public AnimationData(Action<SupportState, int> animationFinished, float duration)
        {
            this.mAnimationFinished = animationFinished;
            this.fullDuration = duration;
            this.timer = new Timer(duration);
            this.timer.Elapsed += this.OnTimerElapsed;
            // One-shot: the finish callback fires once per Start or Resume.
            this.timer.AutoReset = false;
            this.timer.Stop();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        public ViewHolderType Type { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public SupportState State { get; set; }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public float Progress
        {
            // Goes from 0 to 1 as time runs. For example, 300 ms left of a 1000 ms interval gives
            // 0.7. While not running TimeLeft is 0, so this reports 1.
            get
            {
                return 1 - (this.TimeLeft / (float)this.fullDuration);
            }
        }

        /// <summary>
        /// Gets the time left.
        /// </summary>
        /// <value>The time left.</value>
        public long TimeLeft
        {
            get
            {
                // Only while running is time left measured; after the finish or Dispose it counts
                // as 0.
                if (!this.isRunning || this.stopwatch == null || this.timer == null)
                {
                    return 0; // Timer is not running, return 0
                }

                // Get the elapsed time from the stopwatch
                var elapsedMilliseconds = this.stopwatch.ElapsedMilliseconds;

                // Calculate the remaining time
                var remainingTime = (long)this.timer.Interval - elapsedMilliseconds;

                return Math.Max(0, remainingTime); // Ensure the remaining time is not negative
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called when [timer elapsed].
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">The <see cref="ElapsedEventArgs" /> instance containing the event data.</param>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread from System.Timers, so the callback must not touch
            // views directly.
            this.stopwatch = null;
            this.isRunning = false;
            this.timeRemaining = 0;
            this.mAnimationFinished?.Invoke(this.State, this.Id);
        }

        /// <summary>
        /// Starts
        /// </summary>
        public void Start()
        {
            if (this.timer != null)
            {
                this.timer.Interval = this.fullDuration;
                this.timer.Start();
                this.isRunning = true;
                this.stopwatch = Stopwatch.StartNew();
            }
        }

        /// <summary>
        /// Changes the duration and leaves the timer stopped; Start has to be called again.
        /// </summary>
        public void SetInterval(float duration)
        {
            if (this.timer != null)
            {
                this.fullDuration = duration;
                this.timer.Interval = duration;
                this.timer.Stop();
            }
        }

        /// <summary>
        /// Pauses
        /// </summary>
        public void Pause()
        {
            // isRunning stays true after a pause; with the stopwatch cleared, TimeLeft then reads
            // 0.
            if (this.timer != null && this.isRunning)
            {
                // The remaining time must be read before the stopwatch is cleared, since TimeLeft
                // needs it.
                this.timeRemaining = this.TimeLeft;
                this.timer.Stop();
                this.stopwatch = null;
                this.isPaused = true;
            }
        }

        /// <summary>
        /// Resumes
        /// </summary>
        public void Resume()
        {
            // With no time left, Resume does nothing and the finish callback is not raised.
            if (this.timer != null && this.isPaused && this.timeRemaining > 0)
            {
                this.isPaused = false;
                // Shortens the interval to what was left. For example, 400 ms of 1000 ms left
                // means the timer runs 400 ms more.
                this.timer.Interval = this.timeRemaining;
                this.timer.Start();
                this.isRunning = true;
                this.stopwatch = Stopwatch.StartNew();
            }
        }

        /// <summary>
        /// Disposes
        /// </summary>
        public void Dispose()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
                // Unhooked before disposal so a late tick cannot call back into this instance.
                this.timer.Elapsed -= this.OnTimerElapsed;
                this.timer.Dispose();
                this.timer = null;
            }

            this.isRunning = false;
        }

        #endregion Methods
    }
}
