/*
 * Runs settings jobs in the Android host app, starting from the flyout's settings item.
 * OpenSettings opens the overview, and OpenRow taps one of its rows and returns the screen that
 * row opens. Each test starts its own app, then logs in or closes the language choice as a guest.
 * Assertions read views and view models, the in-memory backend store (users, sessions, Go data),
 * and fake device services: the fingerprint sensor flag, the device calendars and the device log.
 * Selector and Switch find the toggle inside a list row. Switch finds a row by counting from its
 * category header. OpenSettings is internal, and SettingsSupportTests calls it as well.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using MeltaVo.Core.Code.Settings.Common.Models;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Settings.SettingsAccount;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop;
using MeltaVo.Core.Code.Settings.SettingsNotifications;
using MeltaVo.Core.Code.Settings.SettingsOverview;
using MeltaVo.Core.Code.Settings.SettingsSchedule;
using MeltaVo.Core.Code.Settings.SettingsSecurity;
using MeltaVo.Core.Code.Settings.SettingsTermsAndConditions;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Code.Account;
using MeltaVo.Droid.Code.Home;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Code.Settings.SettingsAccount;
using MeltaVo.Droid.Code.Settings.SettingsGo;
using MeltaVo.Droid.Code.Settings.SettingsGo.SettingsGoActivate;
using MeltaVo.Droid.Code.Settings.SettingsGo.SettingsGoStop;
using MeltaVo.Droid.Code.Settings.SettingsLanguage;
using MeltaVo.Droid.Code.Settings.SettingsNotifications;
using MeltaVo.Droid.Code.Settings.SettingsOverview;
using MeltaVo.Droid.Code.Settings.SettingsSchedule;
using MeltaVo.Droid.Code.Settings.SettingsSchedule.SettingsExportSchedule;
using MeltaVo.Droid.Code.Settings.SettingsSecurity;
using MeltaVo.Droid.Code.Settings.SettingsTermsAndConditions;
using MeltaVo.Tests.Support;
using static MeltaVo.Tests.Support.HostApp;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Dialogs;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.RadioGroups;
using MileFen.Droid.Source.Molecules.Selectors;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextImageToggleButtons;
using MvvmCross.DroidX.RecyclerView;
using Plugin.Calendars;
using Plugin.Fingerprint;
using Xunit;
using Id = MeltaVo.Droid.Resource.Id;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace MeltaVo.Tests.Host
{
    // Settings jobs from the app's start, through their screens: the flyout's settings item opens the
    // overview, whose rows open each settings screen.
    [Collection(AppCollection.Name)]
    public class SettingsTests
    {
        // Settings overview and notification preferences: the employee's overview lists its rows by role and shows
        // the app's version; on the notifications screen, finance and then "all" switched off stay off when the
        // screen is opened again, "all" then says nothing is received, and "all" off disables the rows under it.
        [Fact]
        public void NotificationPreferencesAreKept()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var overview = OpenSettings(app);
            // The logged-in employee's overview shows these six rows in this order. A Go row is
            // not among them.
            Assert.Equal(new[] { SettingsOverViewMenuItemType.Account, SettingsOverViewMenuItemType.Notifications, SettingsOverViewMenuItemType.PrivacyAndSecurity,
                    SettingsOverViewMenuItemType.Language, SettingsOverViewMenuItemType.ScheduleSettings, SettingsOverViewMenuItemType.TermsAndConditions },
                WorkFlows.Rows<SettingsOverViewMenuItem>(overview.View.FindViewById<ListView>(Id.fragment_settingsoverview_listview)).ToList().Select(r => r.Item.MenuItemType));

            // The version text from the overview's view model must appear among the texts shown on
            // the overview.
            Assert.Contains(((SettingsOverviewSubViewModel)overview.ViewModel).VersionNumberText, WorkFlows.Texts(overview.View));

            var screen = OpenRow<SettingsNotificationsActivity>(app, SettingsOverViewMenuItemType.Notifications);
            var notifications = (SettingsNotificationsViewModel)screen.ViewModel;
            // Index 0 is the first item row below the all-notifications header.
            var all = Switch(screen, AppSettingCategoryType.AllNotifications, 0);
            // The switch's label is the first item name of the all-notifications category in the
            // view model.
            Assert.Equal(notifications.NotificationItems.OfType<AppSettingCategory>().Single(c => c.Category == AppSettingCategoryType.AllNotifications).Items[0].Name, all.Text);
            // The receive or don't-receive text sits next to the switch, so the test reads the
            // texts of the switch's parent.
            Assert.Contains(notifications.AllNotificationsDoReceiveText, WorkFlows.Texts((View)all.Parent));
            app.Click(Switch(screen, AppSettingCategoryType.FinanceNotifications, 0));
            app.Click(all);
            Assert.Contains(notifications.AllNotificationsDontReceiveText, WorkFlows.Texts((View)all.Parent));
            // Leaving the screen and opening it again builds a new screen, which shows the
            // preferences as they were kept.
            app.Back();

            screen = OpenRow<SettingsNotificationsActivity>(app, SettingsOverViewMenuItemType.Notifications);
            Assert.False(Switch(screen, AppSettingCategoryType.FinanceNotifications, 0).IsChecked);
            Assert.False(Switch(screen, AppSettingCategoryType.AllNotifications, 0).IsChecked);
            // With "all" off, the second row under it is disabled, and the finance switch is
            // disabled too.
            Assert.True(Switch(screen, AppSettingCategoryType.AllNotifications, 1).Disabled);
            Assert.True(Switch(screen, AppSettingCategoryType.FinanceNotifications, 0).Disabled);
        }

        // Account: the screen shows the user's name, e-mail and phone under their labels; editing the profile, confirmed, opens the
        // profile page the backend hands out; logging out, confirmed, ends the session in the backend and shows Home
        // as a guest.
        [Fact]
        public void AccountEditProfileAndLogOut()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            OpenSettings(app);
            var account = OpenRow<SettingsAccountActivity>(app, SettingsOverViewMenuItemType.Account);
            // The three list items are compared in the order username, e-mail, phone.
            Assert.Equal(new[] { "jan.jansen", "jan.jansen@example.nl", "0612345678" },
                new[] { Id.settingsaccount_username, Id.settingsaccount_email, Id.settingsaccount_phone_number }.Select(id => account.FindViewById<ListItem>(id).Text));
            var labels = (SettingsAccountViewModel)account.ViewModel;
            // Subset only requires that each label appears somewhere in the window's texts. The
            // HashSet makes repeated texts irrelevant.
            Assert.Subset(WorkFlows.Texts(account.Window.DecorView).ToHashSet(), new HashSet<string> { labels.UsernameLabelText, labels.EmailAddressLabelText, labels.TelephoneNumerLabelText });

            // The header's second right image button is the edit profile action. A confirmation
            // dialog follows it.
            app.Click((View)account.FindViewById<MileFen.Droid.Source.Molecules.Headers.Header>(Id.header).NavigationSecondRightImageButton);
            WorkFlows.ConfirmDialog(app);
            // The device log records the browser opening the profile edit page for the user's
            // account.
            Assert.Contains(Microsoft.Maui.DeviceLog.Entries, e => e.StartsWith("Browser: open https://example.org/profile/edit?account=ACC-1001"));

            app.Click(account.FindViewById<View>(Id.settingsaccount_logout));
            WorkFlows.ConfirmDialog(app);
            app.WaitForFragment<HomeFragment>();
            // After logout there is no registered user left in the user service.
            Assert.Null(app.Await(app.Resolve<IUserService>().GetRegisteredUserAsync()));
            // No session in the store still belongs to the user.
            Assert.DoesNotContain("jan.jansen", app.Store.Sessions.Values);
        }

        // Delete account: the backend allows it; a wrong password (with the confirmation ticked) shows the
        // password error and keeps the account; the right one deletes it and ends at Home as a guest.
        [Fact]
        public void DeleteAccountAsksForThePassword()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            OpenSettings(app);
            var account = OpenRow<SettingsAccountActivity>(app, SettingsOverViewMenuItemType.Account);
            app.Click(account.FindViewById<View>(Id.settingsaccount_delete_account));
            var delete = app.WaitFor<DeleteAccountActivity>();
            var viewModel = (DeleteAccountViewModel)delete.ViewModel;
            // The delete screen fills in the username. Only the password is typed.
            Assert.Equal("jan.jansen", delete.FindViewById<ActionInputFieldWithFeedback>(Id.input_user_name).Text);
            Assert.Equal(viewModel.ConfirmCheckMarkSelectorText, delete.FindViewById<BaseImageToggleButtonSelector>(Id.delete_account_confirm).Text);

            app.Type(delete.FindViewById<ActionInputFieldWithFeedback>(Id.input_password), "Fout123!");
            // The confirmation is ticked before deleting, so the refusal below can only come from
            // the password.
            app.Click(delete.FindViewById<View>(Id.delete_account_confirm));
            app.Click(delete.FindViewById<View>(Id.delete_account_button));
            Assert.Equal(InputFieldContentState.Error, viewModel.PasswordInputFieldContentState);
            // The wrong password leaves the user in the store.
            Assert.NotNull(app.Store.FindUser("jan.jansen"));

            // Only the password is typed again. The confirmation tick from before stays set.
            app.Type(delete.FindViewById<ActionInputFieldWithFeedback>(Id.input_password), "Welkom123!");
            app.Click(delete.FindViewById<View>(Id.delete_account_button));
            app.WaitForFragment<HomeFragment>();
            Assert.Null(app.Store.FindUser("jan.jansen"));
        }

        // Security: with a fingerprint sensor, the biometrics switch turns unlocking by fingerprint on; "change PIN"
        // asks for the password (its header's back button shown; a tap keeps the check), then a new PIN, which is
        // the one the app then accepts.
        [Fact]
        public void SecurityBiometricsAndChangePin()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            // The fake sensor's availability is a static flag. The finally block resets it, so
            // later tests do not see a sensor.
            CrossFingerprint.Device.Available = true;
            try
            {
                OpenSettings(app);
                var security = OpenRow<SettingsSecurityActivity>(app, SettingsOverViewMenuItemType.PrivacyAndSecurity);
                var biometrics = security.FindViewById<SwitchSelector>(Id.activity_settingssecurity_biometrics_switch);
                Assert.False(biometrics.IsChecked);
                Assert.Equal(((SettingsSecurityViewModel)security.ViewModel).BiometricsTitleText, biometrics.Text);
                app.Click(biometrics);
                // The switch's effect is read back through the user setting service, not from the
                // view.
                Assert.True(app.Await(app.Resolve<IUserSettingService>().GetSettingForTouchId()));

                app.Click(security.FindViewById<View>(Id.activity_settingssecurity_change_pincode));
                var check = app.WaitFor<PasswordVerificationActivity>();
                // The left header button is shown, but tapping it keeps the password check open.
                app.Click(check.FindViewById<Header>(Id.header).NavigationLeftImageButton);
                Assert.Same(check, app.Current);
                app.Type(check.FindViewById<ActionInputFieldWithFeedback>(Id.etPassword), "Welkom123!");
                app.Click(check.FindViewById<View>(Id.primary_large_default_login));
                app.WaitFor<PincodeSetupActivity>();
                // The same PIN is typed twice before Home shows.
                app.TypePincode("2468");
                app.TypePincode("2468");
                app.WaitForFragment<HomeFragment>();
                // Logging in with the new PIN must report it as valid.
                Assert.Equal(PincodeVerifyStatus.PincodeValid, app.Await(app.Resolve<IUserService>().LoginAsync("2468")));
            }
            finally
            {
                CrossFingerprint.Device.Available = false;
            }
        }

        // Schedule settings: the week choice offers 1, 2, 4 and 6 weeks with 2 chosen; 4 chosen is what the screen
        // shows when opened again. The export calendar lists the phone's calendars and the option of a new one;
        // a calendar confirmed is kept as the export calendar, and the new one, confirmed, is created on the phone.
        [Fact]
        public void ScheduleWeeksAndExportCalendar()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            // The fake device calendars are cleared and two are added. The first one is kept for
            // its external ID.
            CrossCalendars.Device.Clear();
            var work = CrossCalendars.Device.AddDeviceCalendar("Werk", "jan.jansen@example.nl");
            CrossCalendars.Device.AddDeviceCalendar("Sport", "jan.jansen@example.nl");
            OpenSettings(app);
            var schedule = OpenRow<SettingsScheduleActivity>(app, SettingsOverViewMenuItemType.ScheduleSettings);

            app.Click(schedule.FindViewById<View>(Id.activity_settingsschedule_weeks));
            var weeksScreen = app.WaitFor<SettingsScheduleWeekActivity>();
            Assert.Contains(((SettingsScheduleWeekViewModel)weeksScreen.ViewModel).ExplanationText, WorkFlows.Texts(weeksScreen.Window.DecorView));
            var weeks = weeksScreen.FindViewById<RadioGroup>(Id.activity_settingsscheduleweek_radiogroup);
            Assert.Equal(new[] { 1, 2, 4, 6 }, weeks.Items.Cast<ScheduleNumberOfWeeksSettingsItem>().Select(i => i.ScheduleNumberOfWeeks));
            Assert.Equal(2, ((ScheduleNumberOfWeeksSettingsItem)weeks.SelectedItem).ScheduleNumberOfWeeks);
            // The items are 1, 2, 4 and 6 weeks, so the third selector is the 4-week choice.
            app.Click(HostApp.ViewsOf<BaseImageToggleButtonSelector>(app.Current).ElementAt(2));
            app.Back();
            app.Click(app.WaitFor<SettingsScheduleActivity>().FindViewById<View>(Id.activity_settingsschedule_weeks));
            weeks = app.WaitFor<SettingsScheduleWeekActivity>().FindViewById<RadioGroup>(Id.activity_settingsscheduleweek_radiogroup);
            // A new week screen, opened after the back key, shows the 4 weeks kept.
            Assert.Equal(4, ((ScheduleNumberOfWeeksSettingsItem)weeks.SelectedItem).ScheduleNumberOfWeeks);
            app.Back();

            app.Click(app.WaitFor<SettingsScheduleActivity>().FindViewById<View>(Id.activity_settingsschedule_export));
            var export = app.WaitFor<SettingsExportScheduleActivity>();
            // Category header rows are removed, which leaves the two device calendars and the new
            // calendar option: 3 rows.
            var calendars = WorkFlows.Rows<AppSettingItem>(export.FindViewById<ListView>(Id.activity_settingsexportschedule_listview)).ToList().Where(r => !(r.Item is AppSettingCategory)).ToList();
            Assert.Equal(3, calendars.Count);
            // The expected order is not the order the calendars were added in.
            Assert.Equal(new[] { "Sport", "Werk" }, calendars.Take(2).Select(r => Selector(r.View).Text));
            // Index 1 is the calendar kept above as work. After the confirmation, its external ID
            // is stored as the selected calendar.
            app.Click(Selector(calendars[1].View));
            WorkFlows.ConfirmDialog(app);
            Assert.Equal(work.ExternalID, app.Await(app.Resolve<IUserSettingService>().GetAsync(UserSettings.SelectedCalendar)));

            // The third row is the new calendar option.
            app.Click(Selector(calendars[2].View));
            WorkFlows.ConfirmDialog(app);
            // Exactly one calendar on the device differs from the two added, and that created
            // calendar becomes the selected one.
            var created = Assert.Single(app.Await(CrossCalendars.Device.GetCalendarsAsync()), c => c.Name != "Werk" && c.Name != "Sport");
            Assert.Equal(created.ExternalID, app.Await(app.Resolve<IUserSettingService>().GetAsync(UserSettings.SelectedCalendar)));
        }

        // Go: the student's Go settings show her locations and job profiles; deactivating (confirmed in the modal)
        // stops Go in the backend, the screen then offers to activate (still so after the stop modal is left with back) and
        // the flyout offers "activate jobs" instead of the Go
        // items; its pop-up turns Go on again and the flyout shows the Go items again. Stopping asks for a reason first
        // (next does nothing without one), then ends the Go registration and returns to Home.
        [Fact]
        public void GoDeactivateActivateAndStop()
        {
            using var app = HostApp.Start();
            app.LogIn("sanne.student", "Student123!");
            OpenSettings(app);
            var go = OpenRow<SettingsGoActivity>(app, SettingsOverViewMenuItemType.Go);
            // The student's Go node in the store. The Go assertions below read it directly.
            var student = app.Store.FindUser("sanne.student")["go"];
            // Locations load after the screen opens, so the test waits until exactly one location
            // row is shown.
            app.RunUntil(() => WorkFlows.Rows<GoProfileLocation>(go.FindViewById<ListView>(Id.settings_go_locations_list_view_list_items)).ToList().Count == 1, "the locations");
            Assert.Equal("Utrecht", WorkFlows.Rows<GoProfileLocation>(go.FindViewById<ListView>(Id.settings_go_locations_list_view_list_items)).ToList().Single().View
                .FindViewById<BaseTextField>(Id.fragment_settingsGoLocationViewItem_city).Text);
            // The single category row holds its own nested list, which lists the job profiles.
            var profiles = WorkFlows.Rows<GoCategoryItem>(go.FindViewById<ListView>(Id.settings_go_other_info_list_view_list_items)).ToList().Single().View
                .FindViewById<ListView>(Id.settings_go_other_info_item_list_view_list_items);
            Assert.Equal(new[] { "Horeca", "Evenementen" }, WorkFlows.Rows<GoItemInfo>(profiles).ToList().Select(r => r.View.FindViewById<BaseTextField>(Id.fragment_settingsGoOtherInfoItemViewItem_description).Text));

            var toggle = go.FindViewById<NavigationalListItem>(Id.settings_go_activate_toggle);
            // The toggle's text while Go is active. Later checks compare against it to see which
            // option the toggle offers.
            var deactivateText = toggle.Text;
            app.Click(toggle);
            app.WaitFor<SettingsGoMainModalActivity>();
            app.Click(app.WaitForFragment<SettingsGoDeactivateModalFragment>().View.FindViewById<View>(Id.fragment_settingsGoBaseSubModal_primarySmallDefaultButton));
            // Confirming in the deactivate modal sets active to false in the store.
            Assert.False(student["active"].GetValue<bool>());
            app.Click(app.WaitForFragment<SettingsGoDeactivatedModalFragment>().View.FindViewById<View>(Id.fragment_settingsGoBaseSubModal_primarySmallDefaultButton));
            Assert.Same(go, app.WaitFor<SettingsGoActivity>());
            // The toggle's text changes only once the screen has refreshed, so the test waits for
            // it.
            app.RunUntil(() => toggle.Text != deactivateText, "the activate option");
            app.Click(go.FindViewById<View>(Id.settings_go_stop));
            app.WaitFor<SettingsGoStopModalActivity>();
            // Leaving the stop modal with the back key stops nothing. The toggle still offers to
            // activate.
            app.Back();
            Assert.Same(go, app.WaitFor<SettingsGoActivity>());
            Assert.NotEqual(deactivateText, toggle.Text);
            app.Back();
            var main = app.WaitFor<MainActivity>();
            // Shows reports whether the flyout holds an item for that text key.
            bool Shows(string key) => app.FlyoutItem(main, key) != null;
            // The first tab toggle is tapped before the flyout's items are checked.
            app.Click(HostApp.ViewsOf<TextImageToggleButton>(main).First());
            app.RunUntil(() => Shows("navigation_gojobalert_activatejobs_message") && !Shows("go_joboverview_navigation_title"), "the flyout's activate item");

            app.OpenFlyoutItem("navigation_gojobalert_activatejobs_message");
            app.WaitFor<SettingsGoMainModalActivity>();
            var activated = app.WaitForFragment<SettingsGoActivatedModalFragment>();
            // Activation from the flyout's pop-up reaches the store asynchronously, so the test
            // waits for active to be true again.
            app.RunUntil(() => student["active"].GetValue<bool>(), "Go active again");
            // The activated modal's secondary button returns to the main screen.
            app.Click(activated.View.FindViewById<View>(Id.fragment_settingsGoBaseSubModal_secondarySmallDefaultButton));
            app.WaitFor<MainActivity>();
            app.Click(HostApp.ViewsOf<TextImageToggleButton>(main).First());
            app.RunUntil(() => Shows("go_joboverview_navigation_title") && Shows("go_myjobs_navigation_title") && !Shows("navigation_gojobalert_activatejobs_message"), "the flyout's Go items");
            app.Back();
            // After the back key, OpenRow waits for the overview fragment again and taps the Go
            // row.
            go = OpenRow<SettingsGoActivity>(app, SettingsOverViewMenuItemType.Go);
            app.RunUntil(() => go.FindViewById<NavigationalListItem>(Id.settings_go_activate_toggle).Text == deactivateText, "the deactivate option");

            app.Click(go.FindViewById<View>(Id.settings_go_stop));
            var stop = app.WaitFor<SettingsGoStopModalActivity>();
            var one = app.WaitForFragment<SettingsGoStopOneModalFragment>();
            app.Click(one.View.FindViewById<View>(Id.settings_go_stop_modal_reusable_button_next));
            // Next with no reason selected keeps the modal on its first page, index 0.
            Assert.Equal(0, ((SettingsGoStopModalViewModel)stop.ViewModel).CurrentIndex);
            var reasons = WorkFlows.Rows<GoStopReasonItem>(one.View.FindViewById<ListView>(Id.settings_go_stop_modal_reusable_listview)).ToList();
            Assert.Equal(4, reasons.Count);
            // The third of the four reasons is selected through its row's selector.
            app.Click(Selector(reasons[2].View));
            Assert.True(reasons[2].Item.IsSelected);
            app.Click(one.View.FindViewById<View>(Id.settings_go_stop_modal_reusable_button_next));
            var two = app.WaitForFragment<SettingsGoStopTwoModalFragment>();
            // The second page's texts load first, so the test waits for its first button's text
            // before tapping.
            app.RunUntil(() => ((SettingsGoStopTwoModalSubviewModel)two.ViewModel).TextFirstButton != null, "the stop page");
            app.Click(two.View.FindViewById<View>(Id.fragment_settingsGoBaseSubModal_primarySmallDefaultButton));
            // Stopping ends the Go registration in the store, and the chosen reason is stored as
            // the quit reason.
            Assert.Equal("NO_OPEN_REGISTRATION", (string)student["registrationStatus"]);
            Assert.Equal("not_interested", (string)student["quitReason"]);
            // The third page's primary button ends the stop flow on Home.
            app.Click(app.WaitForFragment<SettingsGoStopThreeModalFragment>().View.FindViewById<View>(Id.fragment_settingsGoBaseSubModal_primarySmallDefaultButton));
            app.WaitForFragment<HomeFragment>();
        }

        // Language: choosing the language in use asks nothing; choosing English asks for confirmation, then the
        // backend holds the preference and the app starts again on Home.
        [Fact]
        public void LanguageChangeFromSettings()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            OpenSettings(app);
            var language = OpenRow<SettingsLanguageActivity>(app, SettingsOverViewMenuItemType.Language);
            var viewModel = (SettingsLanguageViewModel)language.ViewModel;
            var group = language.FindViewById<RadioGroup>(Id.settings_language_radiogroup);
            // The group lists the view model's Dutch, English and Polish titles in that order,
            // with Dutch selected.
            Assert.Equal(new[] { viewModel.DutchTitle, viewModel.EnglishTitle, viewModel.PolishTitle }, group.Items.Cast<string>());
            Assert.Equal(viewModel.DutchTitle, group.SelectedItem);

            app.Click(HostApp.ViewsOf<BaseImageToggleButtonSelector>(language).ElementAt(0));
            // Choosing the language already selected shows no dialog.
            Assert.DoesNotContain(HostApp.ViewsOf<BaseDialog>(language), d => d.IsShown);
            app.Click(HostApp.ViewsOf<BaseImageToggleButtonSelector>(language).ElementAt(1));
            WorkFlows.ConfirmDialog(app);
            app.WaitForFragment<HomeFragment>();
            // After confirming English, the store holds en-US as the user's language and the app
            // is back on Home.
            Assert.Equal("en-US", (string)app.Store.FindUser("jan.jansen")["language"]);
        }

        // Terms and privacy: a guest's overview offers language and terms only; the terms screen lists the documents,
        // and each opens its page from the manifest in the browser.
        [Fact]
        public void TermsAndPrivacyDocumentsOpenInTheBrowser()
        {
            using var app = HostApp.Start();
            // Without logging in, the overview is a guest's.
            app.CloseLanguageChoice();
            var overview = OpenSettings(app);
            // A guest's overview has only the language and terms rows.
            Assert.Equal(new[] { SettingsOverViewMenuItemType.Language, SettingsOverViewMenuItemType.TermsAndConditions },
                WorkFlows.Rows<SettingsOverViewMenuItem>(overview.View.FindViewById<ListView>(Id.fragment_settingsoverview_listview)).ToList().Select(r => r.Item.MenuItemType));
            var terms = OpenRow<SettingsTermsAndConditionsActivity>(app, SettingsOverViewMenuItemType.TermsAndConditions);
            var rows = WorkFlows.Rows<TermsAndConditionsSettingsItem>(terms.FindViewById<ListView>(Id.list_view)).ToList();
            Assert.Equal(new[] { TermsAndConditionsType.General, TermsAndConditionsType.Employee, TermsAndConditionsType.App, TermsAndConditionsType.PrivacyStatement, TermsAndConditionsType.DigitalOnboarding },
                rows.Select(r => r.Item.TermsAndConditionsType));
            // Each row's list item shows its item's title.
            Assert.All(rows, r => Assert.Equal(r.Item.Title, r.View.FindViewById<NavigationalListItem>(Id.listitem_settingstermsandconditions_navigationallistitem).Text));

            // The host address of the fake backend. Each document link is expected to start with
            // it.
            var backend = MobileApi.MobileApiServer.AddressOf(app.Backend);
            // Index 3 is the privacy statement and index 0 is the general terms, following the
            // order asserted above.
            app.Click(rows[3].View);
            Assert.Contains(Microsoft.Maui.DeviceLog.Entries, e => e.StartsWith("Browser: open " + backend + "privacy"));
            app.Click(rows[0].View);
            Assert.Contains(Microsoft.Maui.DeviceLog.Entries, e => e.StartsWith("Browser: open " + backend + "terms/general"));
        }

        /// <summary>The flyout's settings item, run as the menu runs it; returns the overview it shows.</summary>
        internal static SettingsOverviewFragment OpenSettings(HostApp app)
        {
            app.OpenFlyoutItem("basic_settings");
            // The overview is a fragment, so the test waits for it instead of an activity.
            return app.WaitForFragment<SettingsOverviewFragment>();
        }

        /// <summary>Taps the overview's row of that type and returns the screen it opens.</summary>
        internal static T OpenRow<T>(HostApp app, SettingsOverViewMenuItemType type) where T : Android.App.Activity
        {
            // The test waits for the overview fragment again, because the caller may have just
            // returned to it with the back key.
            var overview = app.WaitForFragment<SettingsOverviewFragment>();
            var list = overview.View.FindViewById<ListView>(Id.fragment_settingsoverview_listview);
            // Single fails if the overview has no row of that type, or more than one.
            app.Click(WorkFlows.Rows<SettingsOverViewMenuItem>(list).ToList().Single(r => r.Item.MenuItemType == type).View);
            return app.WaitFor<T>();
        }

        /// <summary>
        /// Each row must hold exactly one selector, or Single fails.
        /// </summary>
        private static BaseImageToggleButtonSelector Selector(View row) => Descendants(row).OfType<BaseImageToggleButtonSelector>().Single();

        private static BaseImageToggleButtonSelector Switch(SettingsNotificationsActivity screen, AppSettingCategoryType category, int index)
        {
            var rows = WorkFlows.Rows<AppSettingItem>(screen.FindViewById<ListView>(Id.activity_settingsnotifications_listview)).ToList();
            // A category's item rows follow its header row. Index 1 under all notifications, for
            // example, is rows[start + 2].
            var start = rows.FindIndex(r => r.Item is AppSettingCategory c && c.Category == category);
            return Selector(rows[start + 1 + index].View);
        }

    }
}
