/*
 * Schedules the support conversation's pacing with four one-shot timers: one for the next server
 * message, one for a server message's disappearance, one for the reply buttons and one for the
 * next action. Each timer fires a handler passed to the constructor. The SetTimerFor methods
 * restart one timer, either with a fixed interval or, for disappearance, with an interval that
 * grows with message length plus random jitter. Dispose saves each timer's remaining time before
 * stopping, unhooking and dropping the timers. A later ResumeAllTimers rebuilds them and restores
 * those times, and Set calls made in between are ignored.
 */
using System;
using System.Collections.Generic;
using MeltaVo.Core.Plugins.Timers;
using MeltaVo.Core.Utils;
namespace MeltaVo.Core.ViewModels.Support
{
    public class SupportTimingLogicHandler
    {
        private const float minimumServerMessageTimerTime = 100;
        /// <summary>
        /// Message length, in words, at which the disappearance delay reaches its upper bound of
        /// 1000.
        /// </summary>
        private const int maximumNumberOfWordsForLerp = 40;
        private const float minimumButtonsTimerTime = 800;
        private const float minimumActionsTimerTime = 800;
        private const float minimumDisappearTimerTime = 350;
        private ITimer _addServerMessageTimer;
        private ITimer _disappearServerMessageTimer;
        private ITimer _buttonTimer;
        private ITimer _actionTimer;
        /// <summary>
        /// Remaining times saved by Dispose in the order add, disappear, buttons, action;
        /// ResumeAllTimers reads them back by that index.
        /// </summary>
        private List<double> remainingTimerTimes;
        private Random rng;

        private EventHandler nextServerMessage;
        private EventHandler disappearServerMessage;
        private EventHandler buttons;
        private EventHandler nextAction;

        public SupportTimingLogicHandler(EventHandler nextServerMessage, EventHandler disappearServerMessage, EventHandler buttons, EventHandler nextAction)
        {
            this.nextServerMessage = nextServerMessage;
            this.disappearServerMessage = disappearServerMessage;
            this.buttons = buttons;
            this.nextAction = nextAction;
            // The handlers are stored first because CreateAllTimers subscribes these fields to the
            // timers' Elapsed events.
            CreateAllTimers();
            rng = new Random();
            remainingTimerTimes = new List<double>();
        }

        private void CreateAllTimers()
        {
            var timerFactory = DependencyUtils.Resolve<ITimerFactory>();
            _addServerMessageTimer = timerFactory.Create();
            // With AutoReset off, each timer fires once per Start; the Set methods start it again
            // for each new event.
            _addServerMessageTimer.AutoReset = false;
            _addServerMessageTimer.Elapsed += nextServerMessage;

            _disappearServerMessageTimer = timerFactory.Create();
            _disappearServerMessageTimer.AutoReset = false;
            _disappearServerMessageTimer.Elapsed += disappearServerMessage;

            _buttonTimer = timerFactory.Create();
            _buttonTimer.AutoReset = false;
            _buttonTimer.Elapsed += buttons;

            _actionTimer = timerFactory.Create();
            _actionTimer.AutoReset = false;
            _actionTimer.Elapsed += nextAction;
        }

        public bool IsActionTimerRunning { get => _actionTimer.IsRunning; }
        public bool IsAddServerMessageTimerRunning { get => _addServerMessageTimer.IsRunning; }

        public void PauseAllTimers()
        {
            // The null checks make pausing after Dispose do nothing instead of failing.
            _addServerMessageTimer?.Pause();
            _disappearServerMessageTimer?.Pause();
            _buttonTimer?.Pause();
            _actionTimer?.Pause();
        }

        public void ResumeAllTimers()
        {
            if (_addServerMessageTimer == null)
            {
                CreateAllTimers();
                // Restores the remaining times Dispose saved, so resuming picks up where the
                // timers stopped rather than starting fresh.
                if (remainingTimerTimes.Count == 4)
                {
                    _addServerMessageTimer.TimeLeftAfterPause = remainingTimerTimes[0];
                    _disappearServerMessageTimer.TimeLeftAfterPause = remainingTimerTimes[1];
                    _buttonTimer.TimeLeftAfterPause = remainingTimerTimes[2];
                    _actionTimer.TimeLeftAfterPause = remainingTimerTimes[3];
                }
            }
            _addServerMessageTimer.Resume();
            _disappearServerMessageTimer.Resume();
            _buttonTimer.Resume();
            _actionTimer.Resume();
        }

        public void Dispose()
        {
            // The remaining times are read before the timers are nulled so that ResumeAllTimers
            // can restore them.
            remainingTimerTimes.Clear();
            remainingTimerTimes.Add(_addServerMessageTimer.TimeLeftAfterPause);
            remainingTimerTimes.Add(_disappearServerMessageTimer.TimeLeftAfterPause);
            remainingTimerTimes.Add(_buttonTimer.TimeLeftAfterPause);
            remainingTimerTimes.Add(_actionTimer.TimeLeftAfterPause);

            if (_addServerMessageTimer != null)
            {
                _addServerMessageTimer.Stop();
                _addServerMessageTimer.Elapsed -= nextServerMessage;
                _addServerMessageTimer.Dispose();
                _addServerMessageTimer = null;
            }

            if (_disappearServerMessageTimer != null)
            {
                _disappearServerMessageTimer.Stop();
                _disappearServerMessageTimer.Elapsed -= disappearServerMessage;
                _disappearServerMessageTimer.Dispose();
                _disappearServerMessageTimer = null;
            }
            if (_buttonTimer != null)
            {
                _buttonTimer.Stop();
                _buttonTimer.Elapsed -= buttons;
                _buttonTimer.Dispose();
                _buttonTimer = null;
            }
            if (_actionTimer != null)
            {
                _actionTimer.Stop();
                _actionTimer.Elapsed -= nextAction;
                _actionTimer.Dispose();
                _actionTimer = null;
            }
        }

        public void SetTimerForNextServerMessage()
        {
            // After Dispose the timer is null and the request is dropped; calling Stop before
            // SetInterval and Start replaces any pending schedule.
            if (_addServerMessageTimer != null)
            {
                _addServerMessageTimer.Stop();
                _addServerMessageTimer.SetInterval(minimumServerMessageTimerTime);
                _addServerMessageTimer.Start();
            }
        }

        public void SetTimerForButtons()
        {
            if (_buttonTimer != null)
            {
                _buttonTimer.Stop();
                _buttonTimer.SetInterval(minimumButtonsTimerTime);
                _buttonTimer.Start();
            }
        }

        public void SetTimerForAction()
        {
            if (_actionTimer != null)
            {
                _actionTimer.Stop();
                _actionTimer.SetInterval(minimumActionsTimerTime);
                _actionTimer.Start();
            }
        }

        public void SetTimerForNextServerDisappear(string messageText, bool afterUserMessage)
        {
            if (_disappearServerMessageTimer != null)
            {
                var minTime = minimumDisappearTimerTime;
                // A message shown after a user reply gets 100 extra, which raises the floor from
                // 350 to 450.
                minTime += afterUserMessage ? 100 : 0;
                var interval = GetIntervalForServerDisappear(messageText, minTime);
                _disappearServerMessageTimer.Stop();
                _disappearServerMessageTimer.SetInterval(interval);
                _disappearServerMessageTimer.Start();
            }
        }

        private double GetIntervalForServerDisappear(String previousMessageText, float minimumTime)
        {
            // Words are counted as space-separated pieces, so an empty string counts as one; the
            // count is capped at 40, giving a fraction between 1/40 and 1.
            var lerpStart = Math.Min(previousMessageText.Split(' ').Length, maximumNumberOfWordsForLerp);
            var lerpLength = lerpStart > maximumNumberOfWordsForLerp ? 1 : (float)lerpStart / maximumNumberOfWordsForLerp;
            var timeToWait = Lerp(minimumTime, 1000, lerpLength);
            // Adds jitter from -150 to 150 inclusive, then clamps to the floor. Example: 10 words
            // after a user message gives floor 450 and fraction 0.25, so the base is 1000*0.25 +
            // 450*0.75 = 587.5 and the final range is 450 to 737.5.
            timeToWait += rng.Next(-150, 151);
            timeToWait = Math.Max(timeToWait, minimumTime);
            return timeToWait;
        }

        /// <summary>
        /// Linear blend: lerp 0 gives a and lerp 1 gives b.
        /// </summary>
        float Lerp(float a, float b, float lerp)
        { return b * lerp + a * (1 - lerp); }
    }
}
