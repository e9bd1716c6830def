/*
 * Boots the Android application process. After the MvvmCross base start-up it readies the media
 * manager, the fingerprint activity lookup and the environment settings. Only when an App Center
 * secret is configured does it start App Center and run the rest of the start-up. Push
 * notifications are initialised at once when the device has internet access, or on the first
 * connectivity change that reports internet; that handler unsubscribes itself so initialisation
 * runs once.
 */
using System;

using Android.App;
using Android.Content;
using Android.Gms.Security;
using Android.OS;
using Android.Runtime;

using MediaManager;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Plugin.PushNotification;
using MeltaVo.Core;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Services.Environment;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using Microsoft.AppCenter.Analytics;

namespace MeltaVo.Droid
{
    [Application(Debuggable = false)]
    public class DaldarenGroepApplication : MvvmCross.Platforms.Android.Views.MvxAndroidApplication<Setup, App>,
        ProviderInstaller.IProviderInstallListener
    {
        /// <summary>
        /// Set to true only after PushNotificationManager.Initialize returns without throwing; it
        /// stays false with no secret, no internet yet, or a failed initialisation.
        /// </summary>
        public static bool IsPushNotificationManagerInitialised;

        public DaldarenGroepApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            CrossMediaManager.Current.Init();

            // The resolver is a lambda, so the current activity is looked up each time the
            // fingerprint plugin needs it rather than captured here.
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);
            var environmentService = new AndroidEnvironmentService(ApplicationContext);
            environmentService.Init();

            // With an empty secret every step below is skipped, including version tracking, the
            // current-activity plugin and push notifications.
            if (!string.IsNullOrEmpty(environmentService?.AppCenterAppSecret))
            {
                AppCenter.Start(environmentService.AppCenterAppSecret,
                    typeof(Analytics), typeof(Crashes));

                // Track must run before InitializePushNotificationManager reads
                // IsFirstLaunchForCurrentBuild.
                VersionTracking.Track();
                CrossCurrentActivity.Current.Init(this);

                // Try to install the latest Security provider for TLS 1.2
                try
                {
                    // Passes this application as both context and install listener; the catch only
                    // covers exceptions thrown synchronously by the call.
                    ProviderInstaller.InstallIfNeededAsync(this, this);
                }
                catch (Exception ex)
                {
                    LogTrace.TaggedTrace("DaldarenGroepApplication", "Provider installer error", ex);
                }

                // Channel id and name are set before Initialize so the default channel, which
                // exists only on Android 8.0 (API 26) and later, uses them.
                if ((int) Build.VERSION.SdkInt >= (int) BuildVersionCodes.O)
                {
                    PushNotificationManager.DefaultNotificationChannelId = "nl.daldarengroep.general";
#pragma warning disable CA1416 // Validate platform compatibility
                    PushNotificationManager.DefaultNotificationChannelName = "General notifications";
#pragma warning restore CA1416 // Validate platform compatibility
                }

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    InitializePushNotificationManager();
                else
                    Connectivity.ConnectivityChanged += OnConnectivityChanged;
            }
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                // Unsubscribing first keeps later connectivity events from initialising push
                // notifications a second time.
                Connectivity.ConnectivityChanged -= OnConnectivityChanged;
                InitializePushNotificationManager();
            }
        }

        private void InitializePushNotificationManager()
        {
            try
            {
                // The first flag is true only on the first launch after a new build is installed,
                // such as after an update; every later launch passes false.
                if (VersionTracking.IsFirstLaunchForCurrentBuild)
                {
                    // App is first opened after installing a fresh new version of the app
                    PushNotificationManager.Initialize(this, true, true, true);
                }
                else
                {
                    // Regular launch of App
                    PushNotificationManager.Initialize(this, false, true, true);
                }

                IsPushNotificationManagerInitialised = true;
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace(nameof(DaldarenGroepApplication), nameof(InitializePushNotificationManager), ex);
            }
        }

        /// <summary>
        /// Install results are ignored; both listener callbacks do nothing.
        /// </summary>
        public void OnProviderInstallFailed(int errorCode, Intent recoveryIntent)
        {
        }

        public void OnProviderInstalled()
        {
        }
    }
}
