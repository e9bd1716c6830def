/*
 * Implements the app's interaction service on Android: short and long toasts, message boxes,
 * action boxes with positive, negative and ignore callbacks, and notification alerts. Toasts are
 * built and shown directly on the UI thread of the current top activity. Each box or alert goes
 * out as a local broadcast whose extra holds the info model's bundle. Before sending, the
 * callbacks are stored in the MessageActionHolder singleton, where the matching receiver reads
 * them when the user acts. Because that holder keeps one set of callbacks, a newer action box
 * replaces the callbacks an older one will read when tapped.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using MvvmCross.Platforms.Android;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Utils;
using Toast = Android.Widget.Toast;

namespace MeltaVo.Droid.Source.Plugins.AppInteraction
{
    public class AppInteraction : IAppInteraction, IDisposable
    {
        /// <summary>
        /// Holds only the most recent toast; each pop overwrites it, so Dispose and HideToast act
        /// on that one alone.
        /// </summary>
        private Toast mToast;

        /// <summary>
        /// Explicit implementation, so it runs only through an IDisposable reference; a null toast
        /// (nothing popped yet) is skipped.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (mToast != null)
            {
                mToast.Dispose();
            }
        }

        public void PopTextShort(string text, bool keepMessage = false)
        {
            // Without a top activity, either none resolved or none current, the text is dropped
            // and no toast appears.
            var activity = GetCurrentTopActivity();
            if (activity is not null)
            {
                // Toast creation, the subscription and Show all run on the activity's UI thread.
                activity.RunOnUiThread(() =>
                {
                    mToast = Toast.MakeText(Application.Context, text, ToastLength.Short);
                    // Unless keepMessage is true, the toast is cancelled as soon as the presenter
                    // reports a view change, through OnViewChanged and then HideToast.
                    if (keepMessage == false)
                    {
                        DependencyUtils.Resolve<ICustomViewPresenter>().OnViewChanged += OnViewChanged;
                    }
                    mToast.Show();
                });
            }
        }

        /// <summary>
        /// Same steps as PopTextShort, but with ToastLength.Long.
        /// </summary>
        public void PopTextLong(string text, bool keepMessage = false)
        {
            Activity activity = GetCurrentTopActivity();
            if (activity is not null)
            {
                activity.RunOnUiThread(() =>
                {
                    mToast = Toast.MakeText(Application.Context, text, ToastLength.Long);
                    if (keepMessage == false)
                    {
                        DependencyUtils.Resolve<ICustomViewPresenter>().OnViewChanged += OnViewChanged;
                    }
                    mToast.Show();
                });
            }
        }

        /// <summary>
        /// Returns null when the resolved top-activity tracker is null or holds no activity.
        /// </summary>
        private Activity GetCurrentTopActivity()
        {
            var currentActivity = DependencyUtils.Resolve<IMvxAndroidCurrentTopActivity>();
            return currentActivity?.Activity;
        }

        /// <summary>
        /// Subscribed by the pop methods only when keepMessage is false; cancels the toast when the
        /// presenter changes views.
        /// </summary>
        private void OnViewChanged(object sender, EventArgs e)
        {
            HideToast();
        }

        /// <summary>
        /// The box is closable and has no duration (-1), so it stays until the user closes it;
        /// onClosed runs then.
        /// </summary>
        public void ShowMessage(string title, string message, Action onClosed)
        {
            var messageInfo = new MessageModel.SimpleMessageInfo(title, message, true, -1);
            MessageActionHolder.Instance.MessageClosedAction = onClosed;
            ShowMessageBox(messageInfo);
        }

        /// <summary>
        /// Sends an empty title; the five-argument overload does the work.
        /// </summary>
        public void ShowMessageWithDuration(string message, bool closable, int duration, Action onClosed)
        {
            ShowMessageWithDuration(string.Empty, message, closable, duration, onClosed);
        }

        public void ShowMessageWithDuration(string title, string message, bool closable, int duration, Action onClosed)
        {
            // The duration travels in the bundle to InteractionMessageReceiver, which starts a
            // hide timer only for a positive value, counted from the end of the slide-in.
            var messageInfo = new MessageModel.SimpleMessageInfo(title, message, closable, duration);
            // Must be set before the broadcast, because the receiver copies the closed callback
            // from the holder at the moment it receives the message.
            MessageActionHolder.Instance.MessageClosedAction = onClosed;
            ShowMessageBox(messageInfo);
        }

        public void ShowActionBox(
            string message,
            MessageOption positiveAction,
            Func<Task> onIgnoreAction)
        {
            // Sends an empty title; the four-argument overload does the work.
            ShowActionBox(string.Empty, message, positiveAction, onIgnoreAction);
        }

        public void ShowActionBox(
            string title,
            string message,
            MessageOption positiveAction,
            Func<Task> onIgnoreAction)
        {
            // Clears all three action-box callbacks first, so a negative callback left by an
            // earlier box cannot fire for this one.
            UnsetPreviousActions();
            // Only a positive button title is given and the negative title is empty;
            // positiveAction is dereferenced here, so unlike the five-argument overload it must
            // not be null.
            var actionInfo = new MessageModel.ActionMessageInfo(title, message, negativeButton: string.Empty, positiveButton: positiveAction.Title);
            
            MessageActionHolder.Instance.PositiveAction = positiveAction.Action;
            MessageActionHolder.Instance.IgnoreAction = onIgnoreAction; //the dialog can be dismissed by clicking on the overlay

            ShowActionMessageBox(actionInfo);
        }

        public void ShowActionBox(
            string title,
            string message,
            MessageOption positiveAction,
            MessageOption negativeAction,
            Func<Task> onIgnoreAction)
        {
            UnsetPreviousActions();
            // Each missing option gives an empty button title, and its callback stays null from
            // UnsetPreviousActions.
            var actionInfo = new MessageModel.ActionMessageInfo(title, message, negativeButton: negativeAction?.Title ?? string.Empty, positiveButton: positiveAction?.Title ?? string.Empty);
            if (positiveAction is not null)
            {
                MessageActionHolder.Instance.PositiveAction = positiveAction.Action;
            }
            if (negativeAction is not null)
            {
                MessageActionHolder.Instance.NegativeAction = negativeAction.Action;
            }
            // A null onIgnoreAction leaves IgnoreAction cleared, so tapping the box or the overlay
            // only hides it.
            if (onIgnoreAction is not null)
            {
                MessageActionHolder.Instance.IgnoreAction = onIgnoreAction; //the dialog can be dismissed by clicking on the overlay
            }

            ShowActionMessageBox(actionInfo);
        }

        public void ShowNotificationAlert(string iconName, string title, string message, Action action)
        {
            var alertInfo = new MessageModel.NotificationAlertInfo(iconName, title, message, "");

            // Only the notification callback is replaced; the action-box and message-box callbacks
            // are left as they are.
            MessageActionHolder.Instance.NotificationAction = action;

            ShowNotificationAlert(alertInfo);
        }

        private void HideToast()
        {
            // Unsubscribes before cancelling, so the presenter no longer calls back for this
            // toast.
            if (mToast != null)
            {
                DependencyUtils.Resolve<ICustomViewPresenter>().OnViewChanged -= OnViewChanged;
                mToast.Cancel();
            }
        }

        /// <summary>
        /// Leaves NotificationAction and MessageClosedAction unchanged.
        /// </summary>
        private void UnsetPreviousActions()
        {
            MessageActionHolder.Instance.PositiveAction = null;
            MessageActionHolder.Instance.NegativeAction = null;
            MessageActionHolder.Instance.IgnoreAction = null;
        }

        /// <summary>
        /// Each Show helper sends a broadcast inside this app using the receiver's
        /// BroadCastIdentifier, with the model's FullBundle under that receiver's MessageKey; the
        /// three helpers differ only in the receiver and the model.
        /// </summary>
        private void ShowMessageBox(MessageModel.SimpleMessageInfo messageInfo)
        {
            var intent = new Android.Content.Intent(InteractionMessageReceiver.BroadCastIdentifier);
            intent.PutExtra(InteractionMessageReceiver.MessageKey, messageInfo.FullBundle);
            AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(Application.Context).SendBroadcast(intent);
        }

        private void ShowActionMessageBox(MessageModel.ActionMessageInfo actionInfo)
        {
            var intent = new Android.Content.Intent(InteractionActionMessageReceiver.BroadCastIdentifier);
            intent.PutExtra(InteractionActionMessageReceiver.MessageKey, actionInfo.FullBundle);
            AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(Application.Context).SendBroadcast(intent);
        }

        private void ShowNotificationAlert(MessageModel.NotificationAlertInfo alertInfo)
        {
            var intent = new Android.Content.Intent(NotificationAlertReceiver.BroadCastIdentifier);
            intent.PutExtra(NotificationAlertReceiver.MessageKey, alertInfo.FullBundle);
            AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(Application.Context).SendBroadcast(intent);
        }
    }
}
