using System.Collections.Generic;
using Android;
using Android.Content;
using MeltaVo.Droid.Code.Finance.FinanceTabs.Payments;
using MeltaVo.Droid.Code.Inbox.InboxTabs;
using MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview;
using MeltaVo.Droid.Code.SplashScreen;
using MeltaVo.Droid.Code.Vacancies.VacanciesDetail;
using MeltaVo.Tests.Support;
using Plugin.PushNotification;
using XamarinShortcutBadger;
using Xunit;
using Platform = Microsoft.Maui.ApplicationModel.Platform;

namespace MeltaVo.Tests.Host
{
    // The app's ways in from outside (its external entry points), each delivered as a phone delivers it: the
    // intent of a tapped notification to the launcher, a shortcut's intent and a link resolved through the manifest's
    // intent filters, a push message through the push service. jan.jansen has logged in and set his PIN first, so a
    // start shortly after opens without the unlock screen.
    [Collection(AppCollection.Name)]
    public class EntryPointTests
    {
        // A cold start by a tapped notification opens its screen: a new roster the schedule; a type the app does not
        // know its default, the inbox's General tab.
        [Fact]
        public void TappedNotificationOpensItsScreenOnAColdStart()
        {
            using var app = LoggedIn();
            app.Restart(intent: Notification("EmployeeNewRosterReady"));
            app.WaitForFragment<ScheduleOverviewFragment>();
            app.Restart(intent: Notification("SomethingNewer"));
            app.WaitForFragment<InboxGeneralFragment>();
        }

        // A tapped shortcut sends its app action to MainActivity, which opens the shortcut's screen.
        [Fact]
        public void ShortcutOpensItsScreen()
        {
            using var app = LoggedIn();
            app.Restart(intent: new Intent(Platform.Intent.ActionAppAction)
                .PutExtra("EXTRA_XE_APP_ACTION_ID", "home_payments_shortcut").PutExtra("EXTRA_XE_APP_ACTION_TITLE", "Betalingen"));
            app.WaitForFragment<PaymentFragment>();
        }

        // A vacancy link, as the app shares it, opens the vacancy.
        [Fact]
        public void VacancyLinkOpensTheVacancy()
        {
            using var app = LoggedIn();
            var link = string.Format(AndroidHost.Manifest.MetaData["VacancyShareUrl"], "V-101");
            app.Restart(intent: new Intent(Intent.ActionView).AddCategory("android.intent.category.BROWSABLE").SetData(Android.Net.Uri.Parse(link)));
            var detail = app.WaitFor<VacanciesDetailActivity>();
            var header = detail.FindViewById<MileFen.Droid.Source.Molecules.Headers.HeaderExpandingContent>(MeltaVo.Droid.Resource.Id.header_body);
            app.RunUntil(() => header.HeaderContent.Title == "Orderpicker", "the vacancy");
        }

        // A push message received while the app runs sets the launcher badge to the count it carries.
        [Fact]
        public void ReceivedPushSetsTheBadge()
        {
            using var app = LoggedIn();
            CrossPushNotification.Device.ReceiveNotification(new Dictionary<string, object> { ["actionId"] = "CallUpNotification", ["badge"] = "7", ["alert"] = "Nieuwe oproep" });
            app.RunUntil(() => ShortcutBadger.Count == 7, "the badge");
        }

        private static HostApp LoggedIn()
        {
            var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            return app;
        }

        /// <summary>The intent the push service gives the launcher for a tapped notification: its data and message id as extras.</summary>
        private static Intent Notification(string actionId) => new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher)
            .SetClass(null, typeof(SplashScreenActivity)).PutExtra(PushNotificationManager.MessageIdKey, "0:1").PutExtra("actionId", actionId);
    }
}
