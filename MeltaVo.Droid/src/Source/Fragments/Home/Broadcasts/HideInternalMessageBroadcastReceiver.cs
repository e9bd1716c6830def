/*
 * Follows the same pattern as the home-message receiver, but for internal messages. OnReceive
 * reads the id stored under InternalMessageIDKey and raises
 * OnHideInternalMessageBroadcastReceived, reusing HideMessageBroadcastReceivedEventArgs. A null
 * intent is ignored, while a missing extra yields a null id that is still raised.
 */
using Android.Content;
using System;

namespace MeltaVo.Droid.Source.Fragments.Home.Broadcasts
{
    [BroadcastReceiver(Enabled = true)]
    public class HideInternalMessageBroadcastReceiver : BroadcastReceiver
    {
        public static readonly string InternalMessageIDKey = "InternalMessageID";
        public static readonly string HideInternalMessageBroadcastIdentifier = "HideInternalMessageBroadcast";

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent == null)
            {
                return;
            }

            var internalMessageId = intent.GetStringExtra(InternalMessageIDKey);

            RaiseHideHomeMessageBroadcastReceived(internalMessageId);
        }

        public event EventHandler<HideMessageBroadcastReceivedEventArgs> OnHideInternalMessageBroadcastReceived;
        /// <summary>
        /// Raises OnHideInternalMessageBroadcastReceived; nothing happens when there are no
        /// subscribers.
        /// </summary>
        private void RaiseHideHomeMessageBroadcastReceived(string messageID)
        {
            OnHideInternalMessageBroadcastReceived?.Invoke(this, new HideMessageBroadcastReceivedEventArgs(messageID));
        }

    }
}
