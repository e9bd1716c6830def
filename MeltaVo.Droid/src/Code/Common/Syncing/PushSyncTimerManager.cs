using MeltaVo.Core.Code.Common.Syncing.Implementations;
using Java.Util;
using Timer = Android.OS.CountDownTimer;

namespace MeltaVo.Droid.Code.Common.Syncing
{
    /// <summary>
    /// An example implementation of what the Android Timer class can look like
    /// </summary>
    public class PushSyncTimerManager : BasePushSyncTimerManager
    {

    }
}
