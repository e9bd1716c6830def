/*
 * Launcher activity that reads an incoming app link and passes it to navigation once. OnCreate
 * switches to immersive full screen, sorts the link's path into one of four kinds of value and
 * lets the push notification plugin inspect the intent. When the activity is not the task root,
 * which is the case when the app is already running underneath it, the link is handled at once and
 * the activity finishes. Otherwise OnResume handles it. ProcessIntentData turns the stored values
 * into an AppLinkInput and either hands it to the navigation service or parks it on AppStart for
 * later use.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Views;
using Plugin.PushNotification;
using MeltaVo.Core;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Navigation.AppLinks;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Base.MvxAppStateManagement;

namespace MeltaVo.Droid.Source.Views.Startup
{
    /// <summary>
    /// A basic SplashScreen, can be used to react to the corresponding lifecycle events.
    /// </summary>
    [Activity( MainLauncher = true, Name = "activity.SplashScreen", Theme = "@style/Theme.Daldaren.Splash" )]
    public class SplashScreen : MvxSplashScreenActivity
    {
        private ICustomNavigationService _customNavigationService;
        /// <summary>
        /// Resolved lazily and cached only when non-null, so a failed resolve is retried on the
        /// next access.
        /// </summary>
        protected ICustomNavigationService CustomNavigationService
        {
            get
            {
                if( _customNavigationService == null )
                {
                    _customNavigationService = DependencyUtils.Resolve<ICustomNavigationService>();
                }

                return _customNavigationService;
            }
        }
           
        private string _activationKey = string.Empty;
        private string _vacancyId = string.Empty;
        private string _query = string.Empty;
        private string _vacancySearchQuery = string.Empty;
        private string _goJobsQuery = string.Empty;
        private string _digitalOnboardingQuery = string.Empty;

        public SplashScreen() : base( Resource.Layout.SplashScreen )
        {
        }

        protected override void OnCreate( Bundle bundle )
        {
            base.OnCreate( bundle );

            // Set fullscreen immersive mode
            var flags = (int)Window.DecorView.SystemUiVisibility;
            flags |= (int)SystemUiFlags.Fullscreen;
            flags |= (int)SystemUiFlags.HideNavigation;
            flags |= (int)SystemUiFlags.ImmersiveSticky;
            // Adds the three flags to whatever visibility bits the decor view already had, hiding
            // the status and navigation bars while still letting a swipe show them temporarily.
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)flags;

            // Runs before the task-root check, because that branch needs the parsed values
            // immediately.
            CheckForIntentData();

            try
            {
                if (DaldarenGroepApplication.IsPushNotificationManagerInitialised)
                {
                    // Guarded by the initialisation flag and wrapped in try, so a push-processing
                    // failure only gets logged and never blocks startup.
                    PushNotificationManager.ProcessIntent(this, Intent, true);
                }
            }
            catch (System.Exception ex)
            {
                LogTrace.TaggedTrace("SplashScreen", "PushNotificationManager.ProcessIntent", ex);
            }

            // A finished activity skips onResume, so the link must be handled here before Finish.
            if (!IsTaskRoot)
            {
                ProcessIntentData();

                Finish();

                return;
            }
        }

        private void CheckForIntentData()
        {
            var data = Intent?.Data;

            // Launches without a link, or with a URI that has no path, leave every field empty,
            // and ProcessIntentData then does nothing beyond clearing history.
            if(data?.Path == null)
            {
                return;
            }

            try
            {
                foreach (var queryParam in data.QueryParameterNames)
                {
                    // The full query is kept as soon as any parameter name starts with utm_, in
                    // any letter case, and is passed along with whichever link type matches. Any
                    // exception while reading the names leaves _query unchanged.
                    if(queryParam.StartsWith("utm_", System.StringComparison.OrdinalIgnoreCase))
                    {
                        _query = data.Query;
                        break;
                    }
                }
            }
            catch (System.Exception)
            { }

            if ( data.Path.StartsWith( "/vacatures/", System.StringComparison.OrdinalIgnoreCase ) )
            {
                _vacancyId = UrlUtilities.GetVacancyIdentifierForUrl( data.ToString() );
            }
            else if ( data.Path.StartsWith( "/activeren", System.StringComparison.OrdinalIgnoreCase ) )
            {
                var parameters = new Dictionary<string, string>();

                var activationUri = new System.Uri(data.ToString());
                // Parameters stay empty when there is no query, so a URL without sleutel leaves
                // _activationKey empty and produces no navigation.
                if (activationUri.Query != null)
                {
                    parameters = UrlUtilities.ParseQueryString(activationUri.Query);
                }

                if (parameters.ContainsKey("sleutel"))
                {
                    _activationKey = parameters["sleutel"];
                    return;
                }
            }
            else if ( data.Path.StartsWith( "/werknemers/vacatures/bijbanen/daldaren-go-app", System.StringComparison.OrdinalIgnoreCase ) )
            {
                // The whole link string is stored, but ProcessIntentData only checks that it is
                // non-empty and passes a null identifier for this type.
                _goJobsQuery = data.ToString();
            }
            else if ( data.Path.StartsWith( "/werknemers/digitalonboarding/redirected", System.StringComparison.OrdinalIgnoreCase ) || data.Path.StartsWith( "/werknemers/digitalonboarding/sign/redirect", System.StringComparison.OrdinalIgnoreCase ) )
            {
                _digitalOnboardingQuery = data.ToString();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            ProcessIntentData();
        }

        /// <summary>
        /// Checks are in priority order: activation key, then vacancy id, then the Go jobs link,
        /// then digital onboarding. Only the first non-empty one produces an input.
        /// </summary>
        private void ProcessIntentData()
        {
            // Clears the recorded instance history before any navigation, even when the intent
            // carried no link.
            DependencyUtils.Resolve<IAppStateManager>()?.ClearInstanceHistory();
            AppLinkInput appStartInput = null;

            if ( !string.IsNullOrEmpty( _activationKey ) )
            {
                appStartInput = new AppLinkInput( UrlType.AccountActivation, _activationKey, _query );
            }
            else if ( !string.IsNullOrEmpty( _vacancyId ) )
            {
                appStartInput = new AppLinkInput( UrlType.VacancyOverview, _vacancyId, _query );
            }
            else if ( !string.IsNullOrEmpty( _goJobsQuery ) )
            {
                appStartInput = new AppLinkInput( UrlType.Go, null as string, _query );
            }
            else if ( !string.IsNullOrEmpty( _digitalOnboardingQuery ) )
            {
                appStartInput = new AppLinkInput( UrlType.DigitalOnboarding, null as string, _query );
            }

            if ( appStartInput != null )
            {
                if (CustomNavigationService == null)
                {
                    // With no navigation service yet, the input is parked on the static AppStart
                    // property rather than lost.
                    AppStart.AppLinkInputToStartApp = appStartInput;
                }
                else
                {
                    CustomNavigationService?.AppOpenedFromAppLink(appStartInput, false);
                }
            }

            // Cleared so a later OnResume does not send the same activation, vacancy or tracking
            // query again.
            _activationKey = string.Empty;
            _vacancyId = string.Empty;
            _query = string.Empty;
        }

        public override void OnBackPressed()
        {
            // Back from the splash screen ends the whole process rather than only this activity.
            Android.OS.Process.KillProcess( Android.OS.Process.MyPid() );
            base.OnBackPressed();
        }
    }
}
