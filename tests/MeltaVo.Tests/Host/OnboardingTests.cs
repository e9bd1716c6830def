using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Home.Models;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Droid;
using MeltaVo.Droid.Code.CountrySearch;
using MeltaVo.Droid.Code.Home;
using MeltaVo.Droid.Code.Home.Cards;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Code.Onboarding.Preboarding;
using MeltaVo.Droid.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs;
using MeltaVo.Tests.Support;
using static MeltaVo.Tests.Support.HostApp;
using Microsoft.Maui;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Enums;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Core.Enums;
using Xunit;

namespace MeltaVo.Tests.Host
{
    // Jobs: preboarding introduction, steps and checks, the onboarding overview, the offline route and
    // the consultant, the country search; from the Home onboarding card of a logged-in employee with an open
    // onboarding process (seed: jan.jansen, process at the flow selection).
    [Collection(AppCollection.Name)]
    public class OnboardingTests
    {
        // Preboarding: the introduction shows its title, body and the time left, the steps lead to the checks. Selection:
        // the cards show their titles; the digital route. Document issued country: Next stays disabled until a country is chosen in the country search, where a
        // country not offered is refused (the field shows the error and offers the missing-country route) and a
        // suggestion is taken. Terms: Start stays disabled until accepted. Start selects the online process in the
        // backend and the overview shows its timeline: the ID flow, then the admin flow.
        [Fact]
        public void PreboardingChecksLeadToTheOverview()
        {
            using var app = OnboardingFlow.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            OnboardingFlow.OpenFromHomeCard(app);
            var intro = app.WaitFor<PreboardingIntroductionActivity>();
            var remaining = intro.FindViewById<ListItem>(Resource.Id.activity_preboarding_introduction_experience_buttonListItem);
            app.RunUntil(() => remaining.Visibility == ViewStates.Visible, "the time left");
            Assert.False(string.IsNullOrEmpty(remaining.Text));
            Assert.Equal(OnboardingFlow.Text(app, "onboarding_preboarding_title", TextType.Title), intro.FindViewById<TextView>(Resource.Id.activity_preboarding_introduction_experience_title).Text);
            Assert.Equal(OnboardingFlow.Text(app, "onboarding_preboarding_body", TextType.Body), intro.FindViewById<TextView>(Resource.Id.activity_preboarding_introduction_experience_body).Text);
            app.Click(intro.FindViewById<View>(Resource.Id.activity_preboarding_introduction_experience_onboarding_button));
            var steps = app.WaitFor<PreboardingIntroStepsActivity>();
            app.Click(steps.FindViewById<View>(Resource.Id.loginButtonId));
            app.WaitFor<PreboardingTabBarActivity>();

            var selection = app.WaitForFragment<PreboardingSelectionFragment>().View;
            Assert.Equal(OnboardingFlow.Text(app, "preboarding_selection_card_online_action", TextType.Action), selection.FindViewById<TextView>(Resource.Id.cardOnlineTitle).Text);
            app.Click(selection.FindViewById<View>(Resource.Id.cardOnline));
            var country = app.WaitForFragment<PreboardingDocumentIssuedCountryFragment>().View;
            var next = country.FindViewById<BaseDefaultButton>(Resource.Id.view_preboarding_country_selection_next_button);
            Assert.True(next.IsDisabled);

            // the header's help menu: its close item hides the menu and asks to confirm; back closes that dialog (as
            // its X does) and the country step stays
            var tabBar = app.WaitFor<PreboardingTabBarActivity>();
            var pager = tabBar.FindViewById<LockableViewPager>(Resource.Id.preboardingTabbarController);
            var step = pager.CurrentItem;
            app.Click(tabBar.FindViewById<Header>(Resource.Id.preboardingTabbarControllerHeader).NavigationFirstRightImageButton);
            var closeText = OnboardingFlow.Text(app, "actions_menu_close_action", TextType.Action);
            BodyMTextField closeItem = null;
            app.RunUntil(() => (closeItem = ViewsOf<BodyMTextField>(tabBar).FirstOrDefault(t => t.Text == closeText)) != null, "the action menu");
            app.Click(closeItem);
            Assert.DoesNotContain(ViewsOf<View>(tabBar), v => v.Tag is DepthTag { Name: "ActionMenu" });
            var dialog = WorkFlows.ShownDialog(app);
            app.Back();
            Assert.False(dialog.IsShown);
            Assert.Null(dialog.Parent);
            Assert.Same(tabBar, app.Current);
            Assert.Equal(step, pager.CurrentItem);
            app.Click((View)country.FindViewById<ActionInputFieldWithFeedback>(Resource.Id.actioninputfieldwithFeedbackfTextCountry).ImageButton);

            var search = app.WaitFor<CountrySearchActivity>();
            var input = search.FindViewById<ActionInputFieldWithFeedback>(Resource.Id.CountrySearch_LocationInputText);
            Assert.True(OnboardingFlow.Rows(search, Resource.Id.CountrySearchViewHolder_name).Count > 1);
            app.Type(input, "Narnia");
            Assert.Equal(InputFieldContentState.Error, input.ContentState);
            Assert.Equal(ViewStates.Visible, search.FindViewById<View>(Resource.Id.CountrySearch_NavigationalListItemCountryMissing).Visibility);
            app.Type(input, "Nederland");
            Assert.Equal("Nederland", Assert.Single(OnboardingFlow.Rows(search, Resource.Id.CountrySearchViewHolder_name)).Text);
            input.EditText.OnEditorAction(ImeAction.Next);
            app.WaitFor<PreboardingTabBarActivity>();
            app.RunUntil(() => !next.IsDisabled, "the chosen country");
            app.Click(next);
            Assert.Equal("NL", (string)onboarding["idCountry"]);

            var terms = app.WaitForFragment<PreboardingTermsFragment>().View;
            var start = terms.FindViewById<BaseDefaultButton>(Resource.Id.view_preboarding_termsofuse_start_button);
            Assert.True(start.IsDisabled);
            app.Click(terms.FindViewById<CheckBox>(Resource.Id.view_preboarding_termsofuse_accept));
            Assert.False(start.IsDisabled);
            app.Click(start);
            Assert.Equal("ONLINE", (string)onboarding["step"]);

            var overview = app.WaitFor<OnlineOnboardingOverviewActivity>();
            app.RunUntil(() => OnboardingFlow.Rows(overview, Resource.Id.title).Count > 1, "the timeline");
            var titles = OnboardingFlow.Rows(overview, Resource.Id.title).Select(t => t.Text).ToList();
            Assert.Equal(OnboardingFlow.Text(app, "onboarding_online_identification_timeline_uploadidentity_title", TextType.Title), titles[1]);
            Assert.Contains(OnboardingFlow.Text(app, "onboarding_online_administration_timeline_personalinformation_title", TextType.Title), titles);
            OnboardingFlow.LeaveOverview(app);
        }

        // The offline route: on the selection tab the user picks the appointment card by its title; the offline screen selects the
        // offline process in the backend and shows the consultant; a tap on the phone number dials it, quit leads Home.
        [Fact]
        public void OfflineRouteShowsTheConsultant()
        {
            using var app = OnboardingFlow.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            OnboardingFlow.OpenPreboardingChecks(app);
            var selection = app.WaitForFragment<PreboardingSelectionFragment>();

            Assert.Equal(OnboardingFlow.Text(app, "preboarding_selection_card_offline_action", TextType.Action), selection.View.FindViewById<TextView>(Resource.Id.cardOfflineTitle).Text);
            app.Click(selection.View.FindViewById<View>(Resource.Id.cardOffline));
            var offline = app.WaitFor<PreboardingOfflineActivity>();
            var phone = offline.FindViewById<NavigationalListItem>(Resource.Id.listitemPhoneId);
            app.RunUntil(() => phone.Visibility == ViewStates.Visible, "the consultant");
            Assert.Equal("Mark Visser", offline.FindViewById<TextView>(Resource.Id.activity_preboardingexceptionoffline_consultant).Text);
            Assert.Equal("0302223344", phone.Text);
            Assert.Equal("mark.visser@example.org", offline.FindViewById<NavigationalListItem>(Resource.Id.listitemEmailId).Text);
            Assert.Equal("OFFLINE", (string)app.Store.FindUser("jan.jansen")["onboarding"]["step"]);

            DeviceLog.Clear();
            app.Click(phone);
            Assert.Contains("PhoneDialer: dial 0302223344", DeviceLog.Entries);

            app.Click(offline.FindViewById<View>(Resource.Id.activity_preboardingexceptionoffline_quit_button));
            app.WaitForFragment<HomeFragment>();
        }
    }

    /// <summary>Steps of the onboarding screens shared by the tests of this area.</summary>
    internal static class OnboardingFlow
    {
        /// <summary>The onboarding card on Home, its action button tapped.</summary>
        public static void OpenFromHomeCard(HostApp app)
        {
            var main = app.WaitFor<MainActivity>();
            var home = (HomeSubViewModel)app.WaitForFragment<HomeFragment>().ViewModel;
            var title = Text(app, "onboarding_homecard_title", TextType.Title);
            app.RunUntil(() => home.Items.OfType<HomeMessage>().Any(m => m.TitleText == title), "the onboarding card");
            app.Settle();
            var card = HostApp.ViewsOf<ExhaustedCard>(main).First(c => c.TitleText == title);
            app.Click(Descendants(card).OfType<SecondarySmallDefaultButton>().Single(b => b.Text == card.RightButtonText));
            app.Settle();
        }

        /// <summary>
        /// HostApp.Start, then the app's navigation command helper is made to resolve its services again: the home
        /// card's command is made by NavigationCommandUtils, which keeps the navigation service it first resolved in a
        /// static field (one app per process on a device; here it would be an earlier test's app).
        /// </summary>
        public static HostApp Start()
        {
            var app = HostApp.Start();
            var utils = typeof(MeltaVo.Core.App).Assembly.GetType("MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils");
            foreach (var name in new[] { "_navigationService", "_analyticsService" })
                utils.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            return app;
        }

        /// <summary>jan.jansen logged in, and from Home the onboarding card, to the overview of a process in its online phase.</summary>
        public static OnlineOnboardingOverviewActivity LogInToOverview(HostApp app)
        {
            app.LogIn("jan.jansen", "Welkom123!");
            OpenFromHomeCard(app);
            return app.WaitFor<OnlineOnboardingOverviewActivity>();
        }

        /// <summary>From Home: the onboarding card, the introduction and the steps, to the preboarding checks.</summary>
        public static PreboardingTabBarActivity OpenPreboardingChecks(HostApp app)
        {
            OpenFromHomeCard(app);
            var intro = app.WaitFor<PreboardingIntroductionActivity>();
            var remaining = intro.FindViewById<ListItem>(Resource.Id.activity_preboarding_introduction_experience_buttonListItem);
            app.RunUntil(() => remaining.Visibility == ViewStates.Visible, "the time left");
            app.Click(intro.FindViewById<View>(Resource.Id.activity_preboarding_introduction_experience_onboarding_button));
            var steps = app.WaitFor<PreboardingIntroStepsActivity>();
            app.Click(steps.FindViewById<View>(Resource.Id.loginButtonId));
            return app.WaitFor<PreboardingTabBarActivity>();
        }

        /// <summary>The action button of the timeline step with that title (a message key) on the overview.</summary>
        public static View StepButton(HostApp app, Android.App.Activity overview, string titleKey)
        {
            var title = Text(app, titleKey, TextType.Title);
            TextView row = null;
            app.RunUntil(() => (row = Rows(overview, Resource.Id.title).FirstOrDefault(t => t.Text == title)) != null, "the step " + titleKey);
            var button = ((View)row.Parent).FindViewById<View>(Resource.Id.btnSubflowAction);
            Assert.Equal(ViewStates.Visible, button.Visibility);
            return button;
        }

        /// <summary>
        /// Runs the action that leaves the overview for a sub-flow and comes back to it, then waits until the overview
        /// has shown the backend's timeline again. The overview polls the backend on a timer from the moment it has
        /// appeared until it disappears, so a test leaves it only after it has fully appeared.
        /// </summary>
        public static void ReturnsToOverview(HostApp app, OnlineOnboardingOverviewActivity overview, System.Action action)
        {
            var viewModel = (OnlineOnboardingOverviewViewModel)overview.ViewModel;
            var updates = 0;
            void Updated(object sender, System.EventArgs e) => updates++;
            viewModel.OnItemsUpdated += Updated;
            action();
            app.WaitFor<OnlineOnboardingOverviewActivity>();
            app.RunUntil(() => updates > 0, "the refreshed timeline");
            viewModel.OnItemsUpdated -= Updated;
        }

        /// <summary>Back from the overview (shown and refreshed) to Home, which stops the overview's polling.</summary>
        public static void LeaveOverview(HostApp app)
        {
            app.WaitFor<OnlineOnboardingOverviewActivity>();
            app.Back();
            app.WaitForFragment<HomeFragment>();
        }


        /// <summary>The text views with that id in the activity's window (the rows of a list), in order.</summary>
        public static List<TextView> Rows(Android.App.Activity activity, int id)
            => HostApp.ViewsOf<TextView>(activity).Where(t => t.Id == id).ToList();

        /// <summary>A text of the app's messages as its text service shows it.</summary>
        public static string Text(HostApp app, string key, TextType type = TextType.Default)
            => app.Resolve<ITextService>().Format(Messages.GetString(key), type);

        private static readonly ResourceManager Messages = new ResourceManager("MeltaVo.Core.Messages.Messages", typeof(MeltaVo.Core.App).Assembly);

    }
}
