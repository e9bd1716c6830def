/*
 * Shows toasts through IToastService only when they target the view model currently on screen, and
 * otherwise parks them until that view model appears. A toast whose name matches the current or
 * the most detailed view model is shown at once; any other is stored under its view model name,
 * the newest replacing an older one. When the screen tracker raises ScreenChanged, the stored
 * toasts for the most detailed view model are dispatched to the main thread and dropped from the
 * queues. Warning toasts also send an error analytics event, whether they are shown at once or
 * later.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MileFen.Core.Enums;
using MileFen.Core.Services.Toasts;
using MvvmCross.Base;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Services;
using MeltaVo.Core.Code.Common.Services.Text;

namespace MeltaVo.Core.Code.Common.Services.Toast
{
    public class AppToastService : IAppToastService
    {
        private readonly IToastService _toastService;
        private readonly IMvxMainThreadAsyncDispatcher _mainThreadAsyncDispatcher;
        private readonly IScreenTracker _screenTracker;

        /// <summary>
        /// Pending toasts keyed by view model name; each name holds at most one plain toast and one
        /// action toast, guarded by _lock.
        /// </summary>
        private readonly Dictionary<string, Toast> _toastsToSend = new Dictionary<string, Toast>();
        private readonly Dictionary<string, ToastWithAction> _toastsWithActionToSend = new Dictionary<string, ToastWithAction>();

        /// <summary>
        /// Static, so every instance of this service locks on the same object even though each
        /// instance has its own queues.
        /// </summary>
        private static readonly object _lock = new object();

        public AppToastService(IToastService toastService, IScreenTracker screenTracker, IMvxMainThreadAsyncDispatcher mainThreadAsyncDispatcher)
        {
            _toastService = toastService;
            _mainThreadAsyncDispatcher = mainThreadAsyncDispatcher;
            _screenTracker = screenTracker;
            // This subscription is what lets queued toasts be released later; without it they
            // would stay stored.
            _screenTracker.ScreenChanged += OnScreenTrackerScreenChanged;
        }

        public async Task ShowToast(string text, string viewModelAnalyticsComponentName, ToastState toastState, ToastDuration toastDuration, [CallerMemberName] string memberName = "")
        {
            if (IsViewModelCorrect(viewModelAnalyticsComponentName))
            {
                SendAnalyticsForErrorToast(text, toastState, memberName);
                await _toastService.ShowToast(text, toastState, toastDuration);
            }
            else
            {
                lock (_lock)
                {
                    // Indexer assignment overwrites any toast already waiting for this view model,
                    // so only the last one is shown.
                    _toastsToSend[viewModelAnalyticsComponentName] = new Toast
                    {
                        Text = text,
                        ToastState = toastState,
                        ToastDuration = toastDuration,
                        AnalyticsMethodName = memberName
                    };
                }
            }
        }

        public async Task ShowToastWithAction(string text, string buttonText, Func<Task> action, string viewModelAnalyticsComponentName, ToastState toastState, ToastDuration toastDuration, [CallerMemberName] string memberName = "")
        {
            // Action toasts follow the same show-now-or-queue rule in their own dictionary, so a
            // plain toast and an action toast can both wait for one view model.
            if (IsViewModelCorrect(viewModelAnalyticsComponentName))
            {
                SendAnalyticsForErrorToast(text, toastState, memberName);
                await _toastService.ShowToastWithAction(text, buttonText, action, toastState, toastDuration);
            }
            else
            {
                lock (_lock)
                {
                    _toastsWithActionToSend[viewModelAnalyticsComponentName] = new ToastWithAction
                    {
                        Text = text,
                        ButtonText = buttonText,
                        Action = action,
                        ToastState = toastState,
                        ToastDuration = toastDuration,
                        AnalyticsMethodName = memberName
                    };
                }
            }
        }

        public Task ShowToastForGeneralError(string viewModelAnalyticsComponentName, [CallerMemberName] string memberName = "")
        {
            // An empty name falls back to the current view model, which then passes the on-screen
            // check and shows immediately.
            if (string.IsNullOrEmpty(viewModelAnalyticsComponentName))
            {
                viewModelAnalyticsComponentName = _screenTracker.CurrentViewModelAnalyticsComponentName();
            }

            // If ITextService cannot be resolved, the toast is shown with empty text.
            return ShowToast(
                DependencyUtils.Resolve<ITextService>()?.Format(Messages.Messages.service_generalerror_message, TextType.Label) ?? string.Empty,
                viewModelAnalyticsComponentName,
                ToastState.Warning,
                ToastDuration.Medium,
                memberName);
        }

        private void OnScreenTrackerScreenChanged(object sender, EventArgs e)
        {
            lock (_lock)
            {
                // Exits early when nothing is queued, avoiding screen tracker lookups on every
                // navigation.
                if (_toastsToSend.Count == 0 && _toastsWithActionToSend.Count == 0)
                {
                    return;
                }

                // Only the most detailed view model is consulted here, including modal ones,
                // whereas the direct check in ShowToast also accepts the plain current one.
                var viewModelAnalyticsComponentName = _screenTracker.CurrentMostDetailedViewModelAnalyticsComponentName(ignoreModalViewModels: false);
                if (viewModelAnalyticsComponentName == null)
                {
                    LogTrace.TaggedTrace(nameof(AppToastService), " Preventing null reference exception; " +
                        $"MostDetailedViewModel: {viewModelAnalyticsComponentName}; " +
                        $"ViewModel: {_screenTracker.CurrentViewModelAnalyticsComponentName()}");
                    return;
                }

                if (_toastsToSend.TryGetValue(viewModelAnalyticsComponentName, out var toast))
                {
                    // The dispatch is not awaited, so the entry is removed under the lock right
                    // away while the toast itself runs later on the main thread.
                    _mainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() => SendToast(toast));
                    _toastsToSend.Remove(viewModelAnalyticsComponentName);
                }

                if (_toastsWithActionToSend.TryGetValue(viewModelAnalyticsComponentName, out var toastWithAction))
                {
                    _mainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() => SendToast(toastWithAction));
                    _toastsWithActionToSend.Remove(viewModelAnalyticsComponentName);
                }
            }
        }

        private async Task SendToast(ToastWithAction toastWithAction)
        {
            // Skips a null entry or a missing toast service instead of throwing.
            if (toastWithAction == null || _toastService == null)
            {
                return;
            }

            SendAnalyticsForErrorToast(toastWithAction.Text, toastWithAction.ToastState, toastWithAction.AnalyticsMethodName);
            await _toastService.ShowToastWithAction(toastWithAction.Text, toastWithAction.ButtonText, toastWithAction.Action, toastWithAction.ToastState, toastWithAction.ToastDuration);
        }

        private async Task SendToast(Toast toast)
        {
            if (toast == null || _toastService == null)
            {
                return;
            }

            SendAnalyticsForErrorToast(toast.Text, toast.ToastState, toast.AnalyticsMethodName);
            await _toastService.ShowToast(toast.Text, toast.ToastState, toast.ToastDuration);
        }

        /// <summary>
        /// Accepts a match from either tracker lookup; the second passes false for
        /// ignoreModalViewModels, as the screen-change handler does.
        /// </summary>
        private bool IsViewModelCorrect(string viewModelAnalyticsComponentName)
        {
            return (viewModelAnalyticsComponentName == _screenTracker.CurrentViewModelAnalyticsComponentName()) ||
                (viewModelAnalyticsComponentName == _screenTracker.CurrentMostDetailedViewModelAnalyticsComponentName(false));
        }

        private static void SendAnalyticsForErrorToast(string text, ToastState toastState, string methodName)
        {
            // Only Warning toasts are reported, tagged as a local error with the calling member
            // name and the text.
            if (toastState == ToastState.Warning)
            {
                DependencyUtils.Resolve<IAnalyticsService>()?.SendEvent(AnalyticsEvents.event_error,
                    new Dictionary<string, object>
                    {
                        { AnalyticsEvents.parameter_error_type, "localerror" },
                        { AnalyticsEvents.parameter_error_service_call, methodName ?? string.Empty },
                        { AnalyticsEvents.parameter_error_message, text }
                    });
            }
        }
    }
}
