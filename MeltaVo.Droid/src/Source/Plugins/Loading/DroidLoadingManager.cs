/*
 * Carries the loading manager's overlay requests as local broadcasts instead of touching any view
 * directly. Showing and hiding both send one intent, marked with LoadingStateBroadcastReceiver's
 * identifier, that holds a show/hide flag and a message.
 */
using Android.App;
using Android.Content;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Plugins;
using MeltaVo.Core.Plugins.Loading;
using MeltaVo.Droid.Code.Common;
using Plugin.CurrentActivity;

namespace MeltaVo.Droid.Source.Plugins.Loading
{
    public class DroidLoadingManager : LoadingManager
    {
        public override void ShowOverlayLoader(string loadingtext)
        {
            BroadcastOverlayToggle(true, loadingtext);
        }

        public override void HideOverlayLoader()
        {
            // Hiding sends the default empty message, so the message extra is always present.
            BroadcastOverlayToggle(false);
        }

        private void BroadcastOverlayToggle(bool shouldShow, string loadingMessage = "")
        {
          Intent intent = new Intent(LoadingStateBroadcastReceiver.BroadCastIdentifier);

          intent.PutExtra(LoadingStateBroadcastReceiver.ShowOrHideParameterKey, shouldShow);
          intent.PutExtra(LoadingStateBroadcastReceiver.LoadingMessageBroadCastKey, loadingMessage);
          // The application context is used, so no activity is needed. LocalBroadcastManager
          // delivers only inside this app's process, to receivers registered for this action.
          AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(Application.Context).SendBroadcast(intent);
        }
    }
}
