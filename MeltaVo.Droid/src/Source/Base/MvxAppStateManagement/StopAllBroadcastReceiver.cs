/*
 * Finishes the activity given to its constructor when a broadcast arrives. The other two
 * constructors leave no activity, so receipt does nothing. MvxStateSavingCompatView registers one
 * per instance with the local broadcast manager for BroadCastIdentifier.
 */
using Android.App;
using Android.Content;
using Android.Runtime;

namespace MeltaVo.Droid.Source.Base.MvxAppStateManagement
{

    // Class used to close activities that are open
    [BroadcastReceiver(Enabled = true)]
    public class StopAllBroadcastReceiver : BroadcastReceiver
    {
        public static readonly string BroadCastIdentifier = "RMeltaVo.Droid.Source.Base.MvxAppStateManagement.StopAllBroadcast";
        private Activity _activity;

        public StopAllBroadcastReceiver(nint javaReference, JniHandleOwnership owner) : base(javaReference, owner)
        {
        }

        public StopAllBroadcastReceiver()
        {
        }

        public StopAllBroadcastReceiver(Activity activity)
        {
            _activity = activity;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            _activity?.Finish();
        }
    }
}
