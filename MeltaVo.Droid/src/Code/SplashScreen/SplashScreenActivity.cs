using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Views;
using MeltaVo.Core;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Navigation.AppLinks;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Source.Base.MvxAppStateManagement;
using Plugin.PushNotification;
using Android.Runtime;
using MeltaVo.Core.Utils;
using AndroidX.Activity;

namespace MeltaVo.Droid.Code.SplashScreen;

/// <summary>
/// Entry point for launches and web links: it reads the link target in OnCreate and routes it in
/// OnResume.
/// </summary>
[Activity(MainLauncher = true, Name = "activity.SplashScreenActivity")]
public class SplashScreenActivity : MvxStartActivity
{
    private const string querySleutelKey = "sleutel";
    private const string queryActivationKey = "activationKey";
    private ICustomNavigationService? _customNavigationService;

    /// <summary>
    /// Resolved lazily and cached once found; it stays null while the container cannot provide it
    /// yet.
    /// </summary>
    protected ICustomNavigationService? CustomNavigationService
    {
        get
        {
            if (_customNavigationService == null)
            {
                _customNavigationService = DependencyUtils.Resolve<ICustomNavigationService>();
            }
            return _customNavigationService;
        }
    }

    /// <summary>
    /// At most one of these targets is routed per launch; ProcessIntentData checks them in a fixed
    /// order of priority and then clears them all.
    /// </summary>
    private string _activationKey = string.Empty;
    private string _vacancyId = string.Empty;
    private string _vacancyOverviewWithFilters = string.Empty;
    private string _query = string.Empty;
    private string _vacancySearchQuery = string.Empty;
    private string _goJobsQuery = string.Empty;
    private string _digitalOnboardingQuery = string.Empty;

    public SplashScreenActivity() : base(Resource.Layout.activity_splash_screen)
    {

    }

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, OnBackPressed));

        HideStatusBar();

        CheckForIntentData();

        try
        {
            if (DaldarenGroepApplication.IsPushNotificationManagerInitialised)
            {
                PushNotificationManager.ProcessIntent(this, Intent, clearNotification: true);
            }
        }
        catch (Exception ex)
        {
            LogTrace.TaggedTrace(nameof(SplashScreenActivity), $"{nameof(PushNotificationManager)}.{nameof(PushNotificationManager.ProcessIntent)}", ex);
        }

        // Check if we're running on a clean task
        if (!IsTaskRoot)
        {
            // Finish first to prevent launching tasks
            ProcessIntentData();
            Finish();
            return;
        }
    }

    public void OnBackPressed()
    {
        // Close the application instead, since we don't want to go into the past
        Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
    }

    protected override void OnResume()
    {
        base.OnResume();
        ProcessIntentData();
    }

    private void CheckForIntentData()
    {
        Android.Net.Uri? data = Intent?.Data;
        if (data == null || data.Path == null)
        {
            return;
        }

        // Using Intent.GetData().GetQueryParameter() to create Dictionary will cause a crash
        // due bug in Android itself: https://code.google.com/p/android/issues/detail?id=158773
        // It seems like it was fixed in Android 5.1.1, but we still support older Androids

        try
        {
            // The whole raw query is kept once any utm_ parameter is present, so tracking
            // parameters travel with the link.
            foreach (string key in data.QueryParameterNames)
            {
                if (key.StartsWith("utm_", StringComparison.OrdinalIgnoreCase))
                {
                    _query = data.Query!;
                    break;
                }
            }
        }
        catch (Exception)
        {
            // Ignore
        }

        // "/vacatures/" (one vacancy) must be checked before the plain "/vacatures" prefix
        // (overview), which would also match it.
        if (data.Path.StartsWith("/vacatures/", StringComparison.OrdinalIgnoreCase))
        {
            _vacancyId = UrlUtilities.GetVacancyIdentifierForUrl(data.ToString()!);
        }
        else if (data.Path.StartsWith("/vacatures", StringComparison.OrdinalIgnoreCase))
        {
            _vacancyOverviewWithFilters = data.ToString()!;
        }
        else if (data.Path.StartsWith("/activeren", StringComparison.OrdinalIgnoreCase))
        {
            var query = new Dictionary<string, string>();
            var uri = new System.Uri(data.ToString()!);
            if (uri.Query != null)
            {
                query = UrlUtilities.ParseQueryString(uri.Query);
            }

            // Accepts the "sleutel" parameter first, then "activationKey". If neither is present,
            // TryGetValue leaves _activationKey null, which IsNullOrEmpty treats as empty.
            if (query.TryGetValue(querySleutelKey, out _activationKey))
            {
                return;
            }

            if (query.TryGetValue(queryActivationKey, out _activationKey))
            {
                return;
            }
        }
        else if (data.Path.StartsWith("/werknemers/vacatures/bijbanen/daldaren-go-app", StringComparison.OrdinalIgnoreCase))
        {
            _goJobsQuery = data.ToString()!;
        }

        else if (data.Path.StartsWith("/werknemers/digitalonboarding/redirected", StringComparison.OrdinalIgnoreCase) || data.Path.StartsWith("/werknemers/digitalonboarding/sign/redirect", StringComparison.OrdinalIgnoreCase))
        {
            _digitalOnboardingQuery = data.ToString()!;
        }
    }

    private void ProcessIntentData()
    {
        // Clear all data from previous intents first - do it here, because at this point we're sure all other flows triggered by a notification have been completed
        // This HAS TO be done, because otherwise our data gets cleared right after OnNewIntent, and before the app even opens - losing the data
        DependencyUtils.Resolve<IAppStateManager>()?.ClearInstanceHistory();

        AppLinkInput? appLinkInput = null;
        // Activation takes priority over every other link type when more than one value is set.
        if (!string.IsNullOrEmpty(_activationKey))
        {
            appLinkInput = new AppLinkInput(UrlType.AccountActivation, _activationKey, _query);
        }

        else if (!string.IsNullOrEmpty(_vacancyId))
        {
            appLinkInput = new AppLinkInput(UrlType.VacancyDetail, _vacancyId, _query);
        }
        else if (!string.IsNullOrEmpty(_vacancyOverviewWithFilters))
        {
            appLinkInput = new AppLinkInput(UrlType.VacancyOverview, _vacancyOverviewWithFilters, _query);
        }
        else if (!string.IsNullOrEmpty(_goJobsQuery))
        {
            // Only the type and the utm query are passed on; the stored link itself is used only
            // to choose this branch.
            appLinkInput = new AppLinkInput(UrlType.Go, null, query: _query);
        }
        else if (!string.IsNullOrEmpty(_digitalOnboardingQuery))
        {
            appLinkInput = new AppLinkInput(UrlType.DigitalOnboarding, null, query: _query);
        }

        if(appLinkInput != null)
        {
            if (CustomNavigationService == null)
            {
                // This could be null if the AppLink is clicked before the app has been closed.
                // Splash screen has been re run but singletons haven't been destroyed yet.
                // Save the applink for adding to startup parameter when we go to login or home
                AppStart.AppLinkInputToStartApp = appLinkInput;
            }
            else
            {
                CustomNavigationService?.AppOpenedFromAppLink(appLinkInput);
            }
        }

        // Clear all data, so we can reopen from cold-boot again
        _activationKey = string.Empty;

        _vacancyId = string.Empty;
        _vacancyOverviewWithFilters = string.Empty;
        _query = string.Empty;
        _goJobsQuery = string.Empty;
        _digitalOnboardingQuery = string.Empty;
    }

    private void HideStatusBar()
    {
        // API 28 (Android 9) added the display cutout mode; ShortEdges lets the splash draw into
        // the cutout area.
        if ((int)Build.VERSION.SdkInt >= 28)
            Window.Attributes.LayoutInDisplayCutoutMode = LayoutInDisplayCutoutMode.ShortEdges;
    }
}
