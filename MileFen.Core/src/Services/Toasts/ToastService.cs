/*
 * Shows short-lived toast views built by the native view creation service, with one toast tracked
 * as the current one. Each show call builds a toast on the main thread, marks it current and adds
 * it to the visible list. It then starts two delayed tasks without awaiting them. One fades out
 * every older toast after the animation delay, and the other hides the new toast after its
 * duration unless a newer toast has replaced it. Both show methods and both helpers share the
 * current-toast field and the visible list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MileFen.Core.Definitions.Molecules.Toasts;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.Toasts;
using MileFen.Core.Services.NativeViewCreation;
using MileFen.Core.Utils;

namespace MileFen.Core.Services.Toasts
{
    public class ToastService : IToastService
    {
        /// <summary>
        /// The most recently shown toast, cleared when its duration ends while it is still current.
        /// </summary>
        private IToast _currentVisibleToast;
        /// <summary>
        /// Toasts that are shown and not yet faded or hidden; the fade step prunes every entry
        /// except the current one.
        /// </summary>
        private List<IToast> _visibleToasts = new List<IToast>();

        /// <summary>
        /// Returns a completed task at once, so callers do not wait for the toast to appear; the
        /// toast is built inside the main-thread callback.
        /// </summary>
        public Task ShowToast(string text, ToastState toastState = ToastState.Success, ToastDuration toastDuration = ToastDuration.Long)
        {
            ThreadHelper.InvokeOnMainThread(() =>
            {
                var newToast = DependencyUtils.Resolve<INativeViewCreationService>()?.CreateToast();
                if (newToast == null)
                {
                    // When no toast view can be created, nothing is shown and the shared state is
                    // left unchanged.
                    return;
                }

                newToast.State = toastState;
                newToast.TextField.Text = text;
                newToast.Show();

                // Set before the helpers start, so the fade step spares this toast and the hide
                // step can check that it is still current.
                _currentVisibleToast = newToast;
                _visibleToasts.Add(newToast);

                // Both helpers are started without awaiting, so their delays run side by side.
                FadeAwayPreviousVisibleToasts();
                HideToastWhenDurationCompleted(newToast, toastDuration);
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Unlike the plain variant, this awaits the main-thread work, so the returned task
        /// finishes once the toast is set up, not when it closes.
        /// </summary>
        public async Task ShowToastWithAction(string text, string buttonText, Func<Task> action, ToastState toastState = ToastState.Success,
            ToastDuration toastDuration = ToastDuration.Long)
        {
            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                var newToast = DependencyUtils.Resolve<INativeViewCreationService>()?.CreateToastWithAction();
                if (newToast == null)
                {
                    return;
                }

                newToast.State = toastState;
                newToast.TextField.Text = text;
                newToast.Button.Text = buttonText;
                newToast.ButtonClickedAction = action;
                newToast.Show();

                _currentVisibleToast = newToast;
                _visibleToasts.Add(newToast);

                FadeAwayPreviousVisibleToasts();
                HideToastWhenDurationCompleted(newToast, toastDuration);
            });
        }

        private async Task FadeAwayPreviousVisibleToasts()
        {
            if (_visibleToasts == null || _visibleToasts?.Count == 0 || _currentVisibleToast == null)
            {
                return;
            }

            // Waits for the show animation before fading the older toasts.
            await Task.Delay(ToastStyles.ToastDuration.MillisecondsForAnimation);

            if (_visibleToasts.Count > 1)
            {
                // Walks backwards so that removing an entry does not shift the indices still to be
                // visited.
                for (var i = _visibleToasts.Count - 1; i >= 0; i--)
                {
                    var visibleToast = _visibleToasts[i];
                    if (visibleToast != _currentVisibleToast)
                    {
                        visibleToast.FadeAway();
                        _visibleToasts.Remove(visibleToast);
                    }
                }
            }
        }

        private async Task HideToastWhenDurationCompleted(IToast newToast, ToastDuration toastDurationNewToast)
        {
            if (_visibleToasts == null || _visibleToasts?.Count == 0 || _currentVisibleToast == null || newToast == null)
            {
                return;
            }

            // Short uses the short style duration, and any other value falls back to the long one.
            var millisecondsToShowToast = toastDurationNewToast == ToastDuration.Short
                ? ToastStyles.ToastDuration.MillisecondsShortDuration
                : ToastStyles.ToastDuration.MillisecondsLongDuration;

            await Task.Delay(millisecondsToShowToast);

            // If another toast became current during the wait, the fade step has already removed
            // this one, so it is left alone.
            if (_currentVisibleToast == newToast)
            {
                _currentVisibleToast = null;
                newToast.Hide();
                _visibleToasts.Remove(newToast);
            }
        }
    }
}
