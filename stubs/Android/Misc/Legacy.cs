// Stands in for a few more Mono.Android / AndroidX / Play Services / ExoPlayer namespaces the code imports
// (Android.Preferences, Android.Nfc, Android.Icu.Util, Java.Time.Format, Java.Lang.Ref, Java.Util.Jar,
// AndroidX.CustomView.Widget, Android.OS.CountDownTimer, Android.Provider.ContactsContract, Android.Gms.Common.Apis,
// Com.Google.Android.Exoplayer2, Android.Hardware.Camera2.States): only what the code touches.
using System;
using Android;
using Android.Content;

namespace Android.Preferences
{
    public static class PreferenceManager { }
}

namespace Android.Nfc { public sealed class NfcAdapter : Java.Lang.Object { } }
namespace Android.Icu.Util { public abstract class Calendar : Java.Lang.Object { } }
namespace Java.Time.Format { public sealed class DateTimeFormatter : Java.Lang.Object { } }
namespace Java.Lang.Ref { public class WeakReference : Java.Lang.Object { } }
namespace Java.Util.Jar { public class Attributes : Java.Lang.Object { } }
namespace AndroidX.CustomView.Widget { public abstract class ExploreByTouchHelper : Java.Lang.Object { } }
namespace Android.Provider { public sealed class ContactsContract : Java.Lang.Object { public sealed class CommonDataKinds : Java.Lang.Object { } } }
namespace Android.Gms.Common.Apis { public abstract class GoogleApiClient : Java.Lang.Object { } }
namespace Com.Google.Android.Exoplayer2 { public interface IPlayer { } }
namespace Android.Hardware.Camera2.States { public enum CameraSessionState { Idle = 0 } }

namespace Android.OS
{
    /// <summary>A countdown on the main looper: OnTick every interval, OnFinish at the end.</summary>
    public abstract class CountDownTimer : Java.Lang.Object
    {
        readonly long _millisInFuture, _interval;
        long _stopAt;
        bool _cancelled;
        public abstract void OnTick(long millisUntilFinished);
        public abstract void OnFinish();
        public CountDownTimer Start()
        {
            _cancelled = false;
            _stopAt = Looper.Now + _millisInFuture;
            Tick();
            return this;
        }
        void Tick()
        {
            if (_cancelled) return;
            var left = _stopAt - Looper.Now;
            if (left <= 0) { OnFinish(); return; }
            OnTick(left);
            AndroidHost.Post(Tick, Math.Min(_interval, left));
        }
        public void Cancel() => _cancelled = true;
    }
}
