/*
 * Turns broadcast intents carrying a boolean screenshot extra into a .NET event for subscribers.
 * Both the broadcast identifier and the extra key are built from the app's package name, so they
 * differ per installed package. Intents that are null or lack the extra raise nothing.
 */
using System;
using Android.App;
using Android.Content;
using MeltaVo.Droid.Source.Broadcasts.SettingChanges.ScreenshotSettingChange;

namespace MeltaVo.Droid.Source.Broadcasts.SettingChanges
{
    [BroadcastReceiver(Enabled = true)]
    public class ScreenshotSettingChangedBroadcastReceiver : BroadcastReceiver
    {
        public event EventHandler<ScreenshotSettingChangeBroadcastedEventArgs> OnScreenshotSettingChangeBroadcasted;
        /// <summary>
        /// These static fields read Application.Context when the type is first used, so the
        /// application context must already exist by then.
        /// </summary>
        public static string BroadcastIdentifier = $@"{Application.Context.PackageName}.Broadcasts.{nameof(ScreenshotSettingChangedBroadcastReceiver)}";
        public static string BroadcastParamScreenshotEnabled = $@"{BroadcastIdentifier}_ScreenshotsEnabled";

        /// <summary>
        /// Used by the Xamarin runtime when it wraps an existing Java receiver object.
        /// </summary>
        public ScreenshotSettingChangedBroadcastReceiver(IntPtr javaReference, Android.Runtime.JniHandleOwnership owner) : base(javaReference, owner)
        {
        }

        public ScreenshotSettingChangedBroadcastReceiver()
        {
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if(intent != null && intent.HasExtra(BroadcastParamScreenshotEnabled))
            {
                var enabledState = intent.GetBooleanExtra(BroadcastParamScreenshotEnabled, false);
                RaiseScreenshotSettingChangeBroadcasted(enabledState);
            }
        }

        private void RaiseScreenshotSettingChangeBroadcasted(bool enabledScreenshots)
            => OnScreenshotSettingChangeBroadcasted?.Invoke(this, new ScreenshotSettingChangeBroadcastedEventArgs(enabledScreenshots));
    }
}
