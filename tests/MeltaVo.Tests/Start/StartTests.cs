using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.Views;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Code.Home;
using MeltaVo.Droid.Code.Home.Cards;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Code.Unlock;
using MeltaVo.Tests.Support;
using MileFen.Core.Enums;
using Xunit;

namespace MeltaVo.Tests.Start
{
    // The start, as examples/AndroidHost does the host's part: the manifest's application and
    // launcher, then the app's own Setup, App, AppStart, navigation and presenter. The manifest's
    // MobileApiBaseUrl points at the backend on a free loopback port.
    [Collection(AppCollection.Name)]
    public class StartTests
    {
        // A fresh install shows Home as a guest and the first-visit language choice on top; closed at once, the
        // choice leaves Home with each of its cards shown once.
        [Fact]
        public void FreshInstallStartsAtHomeAsGuest()
        {
            using var app = HostApp.Start();

            var main = Assert.Single(AndroidHost.Activities.OfType<MainActivity>());
            var home = Assert.Single(main.SupportFragmentManager.Fragments.OfType<HomeFragment>());
            Assert.IsType<HomeSubViewModel>(home.ViewModel);
            app.CloseLanguageChoice();
            IEnumerable<string> Cards() => HostApp.Descendants(home.View).OfType<ExhaustedCard>().Select(c => c.TitleText);
            app.RunUntil(() => Cards().Any(), "the home cards");
            app.Settle();
            Assert.Equal(Cards().Distinct(), Cards());
            Assert.Null(app.Await(app.Resolve<IUserService>().GetRegisteredUserAsync()));
        }

        // After a login and PIN setup, a start more than five minutes after the app was last used opens
        // Unlock first; a wrong PIN keeps it open with the error, the right one goes on to Home.
        [Fact]
        public void RegisteredUserStartsAtUnlock()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");

            // five minutes pass while the app is closed (the app stamps the time when it goes to the background)
            app.Restart(() => Microsoft.Maui.Storage.Preferences.Set("LastVerifiedTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 301, "SOLNERIAAppSettings"));
            var unlock = app.WaitFor<UnlockActivity>();
            app.TypePincode("4321");
            Assert.Equal(PincodeFieldContentState.Error, ((UnlockViewModel)unlock.ViewModel).ContentState);
            Assert.Same(unlock, app.Current);
            // no fingerprint unlock for this user: its button is not shown
            Assert.Equal(ViewStates.Gone, unlock.FindViewById<View>(MeltaVo.Droid.Resource.Id.fingerPrint_Button).Visibility);

            app.TypePincode("1234");
            app.WaitFor<MainActivity>();
            app.WaitForFragment<HomeFragment>();
        }
    }
}
