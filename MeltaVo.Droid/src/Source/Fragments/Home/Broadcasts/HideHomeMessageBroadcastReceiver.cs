/*
 * Turns an incoming broadcast into a .NET event. OnReceive reads the home message id from the
 * intent's extras and raises OnHideHomeMessageBroadcastReceived with it. A null intent raises
 * nothing. If the extra is missing, GetStringExtra returns null, and that null id is still passed
 * on. HideMessageBroadcastReceivedEventArgs carries the id and is also used by the
 * internal-message receiver.
 */
using Android.Content;
using System;

namespace MeltaVo.Droid.Source.Fragments.Home.Broadcasts
{
    [BroadcastReceiver(Enabled = true)]
    public class HideHomeMessageBroadcastReceiver : BroadcastReceiver
    {
        public static readonly string HomeMessageIDKey = "HomeMessageID";
        public static readonly string HideHomeMessageBroadcastIdentifier = "HideHomeMessageBroadcast";

        public override void OnReceive(Context context, Intent intent)
        {

            if (intent == null)
            {
                return;
            }

            var homeMessageId = intent.GetStringExtra(HomeMessageIDKey);

            RaiseHideHomeMessageBroadcastReceived(homeMessageId);
        }

        public event EventHandler<HideMessageBroadcastReceivedEventArgs> OnHideHomeMessageBroadcastReceived;
        private void RaiseHideHomeMessageBroadcastReceived(string messageID)
        {
            // The null-conditional call skips raising when nobody has subscribed.
            OnHideHomeMessageBroadcastReceived?.Invoke(this, new HideMessageBroadcastReceivedEventArgs(messageID));
        }
    }

    public class HideMessageBroadcastReceivedEventArgs
    {
        public HideMessageBroadcastReceivedEventArgs(string messageID)
        {
            MessageID = messageID;
        }

        public string MessageID { get; private set; }
    }
}
