using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Views;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.LanguageSelection;
using MeltaVo.Droid.Code.AppUpdateAvailable;
using MeltaVo.Droid.Code.Home;
using MeltaVo.Droid.Code.Home.Cards;
using MeltaVo.Droid.Code.Inbox.InboxTabBar;
using MeltaVo.Droid.Code.LanguageSelection;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Code.PrivacyStatement;
using MeltaVo.Droid.Code.Unlock;
using MileFen.Core.Models.Molecules.FlyoutMenus;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextImageToggleButtons;
using MileFen.Droid.Source.Molecules.ImageActionModalContents;
using MileFen.Droid.Source.Molecules.Selectors;
using MeltaVo.Tests.Support;
using static MeltaVo.Tests.Support.HostApp;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using Xunit;
using MainViewModel = MeltaVo.Core.Code.Main.MainViewModel;
using Id = MeltaVo.Droid.Resource.Id;

namespace MeltaVo.Tests.Host
{
    // Home and its start modals from the app's start, through their screens.
    [Collection(AppCollection.Name)]
    public class AccountHomeTests
    {
        // Home feed with its cards and shortcuts: after login Home lists a card per message of the backend and
        // the user's shortcuts; hiding a card removes it, and a pull to refresh keeps it hidden.
        [Fact]
        public void HomeFeedCardsAndShortcuts()
        {
            using var app = HostApp.Start();
            ((JsonArray)app.Store.FindUser("jan.jansen")["homeMessages"]).Add(JsonNode.Parse(
                "{ \"messageId\": \"HM-9\", \"messageType\": \"GO_JOBS_AVAILABLE\", \"date\": \"2026-01-05T10:00:00\", \"parameters\": [] }"));
            app.LogIn("jan.jansen", "Welkom123!");
            var home = app.WaitForFragment<HomeFragment>();
            var viewModel = (HomeSubViewModel)home.ViewModel;
            app.RunUntil(() => Cards(home).Count() >= 2, "the home cards");
            var titles = Cards(home).Select(c => c.TitleText).ToList();
            Assert.Equal(viewModel.Items.OfType<MeltaVo.Core.Code.Home.Models.HomeMessage>().Select(m => m.TitleText), titles);
            var shortcuts = Descendants(home.View).OfType<NavigationalListItem>().Select(i => i.Text).ToList();
            Assert.True(shortcuts.Count > 1, "shortcuts: " + string.Join(", ", shortcuts));

            var hidden = viewModel.Items.OfType<MeltaVo.Core.Code.Home.Models.HomeMessage>().Single(m => m.LegacyMessageIdentifier == "HM-1").TitleText;
            app.Click(Descendants(Cards(home).Single(c => c.TitleText == hidden)).OfType<TertiarySmallDefaultButton>().Single());
            Assert.DoesNotContain(hidden, Cards(home).Select(c => c.TitleText));
            home.View.FindViewById<ListViewRefreshLayout>(Id.fragment_Home_listViewRefreshLayout).PerformRefresh();
            app.Settle();
            Assert.DoesNotContain(hidden, Cards(home).Select(c => c.TitleText));
            Assert.Equal(titles.Count - 1, Cards(home).Count());
        }

        // Language choice on the first visit: English picked and continued sends the device's preference and
        // closes the choice; the next start does not ask again.
        [Fact]
        public void LanguageChoiceOnFirstVisit()
        {
            using var app = HostApp.Start();
            var modal = app.WaitFor<LanguageSelectionModalActivity>();
            var viewModel = (LanguageSelectionModalViewModel)modal.ViewModel;
            var options = HostApp.ViewsOf<BaseImageToggleButtonSelector>(modal).ToList();
            Assert.Equal(viewModel.LanguageOptions, options.Select(o => o.TitleTextField.Text));
            var content = modal.FindViewById<ImageActionModalContent>(Id.ImageActionModalContent);
            var dutchButton = content.ButtonPositive.Text;
            app.Click(options[1]);
            Assert.True(options[1].IsChecked);
            Assert.NotEqual(dutchButton, content.ButtonPositive.Text);
            app.Click((View)content.ButtonPositive);
            app.WaitFor<MainActivity>();
            app.RunUntil(() => app.Store.DeviceLanguages.Count > 0, "the language preference");
            Assert.Equal("en-US", Assert.Single(app.Store.DeviceLanguages.Values));

            app.Restart();
            app.WaitForFragment<HomeFragment>();
            app.Settle();
            Assert.DoesNotContain(Android.AndroidHost.Activities, a => a is LanguageSelectionModalActivity);
        }

        // A changed privacy statement is shown on Home after login; accepting it tells the backend and closes it.
        [Fact]
        public void AcceptChangedPrivacyStatement()
        {
            using var app = HostApp.Start();
            var jan = app.Store.FindUser("jan.jansen");
            jan["privacyStatementChanged"] = true;
            LogInUpToThePin(app, "jan.jansen", "Welkom123!");
            var modal = app.WaitFor<PrivacyStatementModalActivity>();
            app.Click((View)modal.FindViewById<ImageActionModalContent>(Id.privacy_statement_image_action_modal).ButtonPositive);
            app.WaitFor<MainActivity>();
            Assert.False((bool)jan["privacyStatementChanged"]);
        }

        // App update available: after login (which syncs the version check) Home offers the update; "not now"
        // closes it and a next start does not ask again.
        [Fact]
        public void AppUpdateAvailableLater()
        {
            using var app = HostApp.Start();
            ((JsonObject)app.Store.Root["general"])["newVersionAvailable"] = true;
            LogInUpToThePin(app, "jan.jansen", "Welkom123!");
            var modal = app.WaitFor<AppUpdateAvailableModalActivity>();
            var later = modal.FindViewById<ImageActionModalContent>(Id.imageActionModalContent).ButtonNegative;
            Assert.False(later.IsHidden);
            app.Click((View)later);
            app.WaitFor<MainActivity>();

            app.Restart();
            app.WaitForFragment<HomeFragment>();
            app.Settle();
            Assert.DoesNotContain(Android.AndroidHost.Activities, a => a is AppUpdateAvailableModalActivity);
        }

        // The flyout menu and the tab bar with the inbox badge, and locking the app from the menu: a guest has no
        // inbox tab and no lock item; after login the inbox tab shows the unread count, opens the inbox, the Home tab
        // opens Home over it (back shows the inbox, then the first Home), and the menu's lock item opens Unlock, which
        // the PIN closes again; back on that first Home leaves the app.
        [Fact]
        public void FlyoutMenuTabBarWithInboxBadgeAndLock()
        {
            using var app = HostApp.Start();
            app.CloseLanguageChoice();
            var main = app.WaitFor<MainActivity>();
            var tabs = HostApp.ViewsOf<TextImageToggleButton>(main).ToList();
            Assert.Equal(3, tabs.Count);
            Assert.True(tabs[2].IsHidden);
            app.Click(tabs[0]);
            var guestMenu = (MainViewModel)main.ViewModel;
            Assert.True(guestMenu.IsFlyoutMenuVisible);
            var guestItems = guestMenu.FlyoutMenuItems.OfType<NavigationItem>().Select(i => i.Title).ToList();
            Assert.Equal(guestItems, FlyoutItems(main).Select(i => i.Text));
            app.Back();
            Assert.Empty(FlyoutItems(main));
            app.Click(tabs[0]);
            Assert.Equal(guestItems, FlyoutItems(main).Select(i => i.Text));
            app.Back();
            Assert.False(guestMenu.IsFlyoutMenuVisible);

            app.LogIn("jan.jansen", "Welkom123!");
            main = app.WaitFor<MainActivity>();
            var menu = (MainViewModel)main.ViewModel;
            tabs = HostApp.ViewsOf<TextImageToggleButton>(main).ToList();
            var unread = ((JsonArray)app.Store.FindUser("jan.jansen")["inbox"]).Count(m => !(bool)m["isRead"]);
            app.RunUntil(() => tabs[2].CountBadge.Count == unread && !tabs[2].IsHidden, "the inbox badge");
            var items = menu.FlyoutMenuItems.OfType<NavigationItem>().ToList();
            Assert.True(items.Count > guestItems.Count);
            var lockItem = Assert.Single(items, i => !guestItems.Contains(i.Title) && i.LeftImageResource == "security_lock");

            var header = main.FindViewById<Header>(Id.header);
            var homeTitle = header.NavigationBarTitle;
            app.Click(tabs[2]);
            app.WaitForFragment<InboxTabBarFragment>();
            var inboxTitle = header.NavigationBarTitle;
            Assert.NotEqual(homeTitle, inboxTitle);

            // The Home tab opens Home over the inbox: back shows the inbox again, then the first Home (back there leaves the app).
            app.Click(tabs[1]);
            Assert.Equal(homeTitle, header.NavigationBarTitle);
            app.Back();
            Assert.True(app.WaitForFragment<InboxTabBarFragment>().View.IsShown);
            Assert.Equal(inboxTitle, header.NavigationBarTitle);
            app.Back();
            Assert.True(app.WaitForFragment<HomeFragment>().View.IsShown);
            Assert.Equal(homeTitle, header.NavigationBarTitle);

            app.Click(tabs[0]);
            Assert.Equal(items.Select(i => i.Title), FlyoutItems(main).Select(i => i.Text));
            Assert.Equal("security_lock", FlyoutItems(main).Single(i => i.Text == lockItem.Title).LeftImageResource);
            app.OpenFlyoutItem("security_lock");
            app.WaitFor<UnlockActivity>();
            app.TypePincode("1234");
            app.WaitFor<MainActivity>();
            Assert.True(app.Resolve<ICustomNavigationService>().IsAppInForeground);
            app.Back();
            Assert.False(app.Resolve<ICustomNavigationService>().IsAppInForeground);
        }

        // The login and PIN setup screens, as HostApp.LogIn goes through them, without waiting for Home alone
        // (a start modal comes on top of it).
        internal static void LogInUpToThePin(HostApp app, string username, string password)
        {
            app.CloseLanguageChoice();
            app.ClickFlyoutHeaderButton<MileFen.Droid.Source.Molecules.Buttons.DefaultButtons.SecondaryLargeDefaultButton>();
            var login = app.WaitFor<MeltaVo.Droid.Code.Account.LoginActivity>();
            var fields = HostApp.ViewsOf<MileFen.Droid.Source.Molecules.InputFields.ActionInputFieldWithFeedback>(login).ToList();
            app.Type(fields[0], username);
            app.Type(fields[1], password);
            app.Click(login.FindViewById<View>(Id.buttonRegister));
            app.WaitFor<MeltaVo.Droid.Code.Account.PincodeSetupActivity>();
            app.TypePincode("1234");
            app.TypePincode("1234");
        }

        private static IEnumerable<ExhaustedCard> Cards(HomeFragment home) => Descendants(home.View).OfType<ExhaustedCard>();

    }
}
