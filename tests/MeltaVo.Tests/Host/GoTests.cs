using System;
using System.Linq;
using Android.Views;
using MeltaVo.Core.Code.Go.GoDetail;
using MeltaVo.Droid.Code.Go;
using MeltaVo.Droid.Code.Go.GoDetail;
using MeltaVo.Droid.Code.Go.GoRequestOnboarding;
using MeltaVo.Droid.Code.GoSignup;
using MeltaVo.Droid.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Home;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Tests.Support;
using static MeltaVo.Tests.Support.HostApp;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MeltaVo.Droid.Code.GoSignup.Tabs;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.FeedbackTextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.DatePickers;
using MileFen.Droid.Source.Molecules.Dialogs;
using MileFen.Droid.Source.Molecules.DropDowns;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.MultiLineInputFields;
using MileFen.Droid.Source.Molecules.Selectors;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextToggleButtons;
using Xunit;
using static MeltaVo.Tests.Host.VacancyTests;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    // Go jobs from the app's start, through their screens on the Android host.
    [Collection(AppCollection.Name)]
    public class GoTests
    {
        // Browse Go jobs and my jobs, a job's detail and apply, as sanne.student: the flyout's Go item lists the open
        // jobs she has not applied to and, on the second tab, the one she has; a job opens in the detail with its title and
        // no help desk button, and Subscribe, confirmed in the dialog, applies in the backend and closes the
        // detail; her jobs now hold it too, and the help desk is called from the detail of one of hers. Go opens in Home's
        // place, showing the open jobs alone; the top tabs switch the page shown; back on my jobs shows Home again with its title.
        [Fact]
        public void BrowseJobsThenDetailAndApply()
        {
            using var app = HostApp.Start();
            app.LogIn("sanne.student", "Student123!");
            var main = app.WaitFor<MainActivity>();
            var homeTitle = main.FindViewById<Header>(R.Id.header).NavigationBarTitle;
            var home = app.WaitForFragment<HomeFragment>().View;
            app.OpenFlyoutItem("go_joboverview_navigation_title");
            var overview = app.WaitForFragment<GoJobOverviewFragment>();
            Assert.False(home.IsShown);
            app.RunUntil(() => JobTitles(overview.View).Count() == 2, "the open jobs");
            Assert.Equal(new[] { "Garderobemedewerker", "Orderpicker (kerstdrukte)" }, JobTitles(overview.View));
            var myJobs = app.WaitForFragment<GoMyJobsFragment>();
            Assert.True(overview.View.IsShown && !myJobs.View.IsShown);
            app.Click(Descendants(main.FindViewById<View>(R.Id.goTabBarFragment_topTabBar)).OfType<TextToggleButton>().ElementAt(1));
            app.RunUntil(() => JobTitles(myJobs.View).SequenceEqual(new[] { "Afwasser" }), "my jobs");
            Assert.True(myJobs.View.IsShown && !overview.View.IsShown);

            app.Click(Descendants(main.FindViewById<View>(R.Id.goTabBarFragment_topTabBar)).OfType<TextToggleButton>().ElementAt(0));
            app.Click(JobRow(overview.View, "Garderobemedewerker"));
            var detail = app.WaitFor<GoDetailActivity>();
            app.RunUntil(() => detail.FindViewById<TitleLTextField>(R.Id.go_detail_function).Text == "Garderobemedewerker", "the job's detail");
            Assert.False(detail.FindViewById<View>(R.Id.callButton).IsShown);

            app.Click((View)detail.FindViewById<SingleTextButtonBottomSheet>(R.Id.go_detail_bottomsheet).FirstTextButton);
            app.RunUntil(() => HostApp.ViewsOf<BaseDialog>(app.Current).Any(), "the confirmation");
            app.Click((View)HostApp.ViewsOf<BaseDialog>(app.Current).Single().ButtonPositive);
            var requests = app.Store.FindUser("sanne.student")["go"]["jobRequests"].AsArray();
            Assert.Contains(requests, r => (string)r["requestNumber"] == "GO-501");
            app.RunUntil(() => !(app.Current is GoDetailActivity), "the detail to close");
            app.Click(Descendants(main.FindViewById<View>(R.Id.goTabBarFragment_topTabBar)).OfType<TextToggleButton>().ElementAt(1));
            myJobs = app.WaitForFragment<GoMyJobsFragment>();
            app.RunUntil(() => JobTitles(myJobs.View).OrderBy(t => t).SequenceEqual(new[] { "Afwasser", "Garderobemedewerker" }), "my jobs with the new one");
            app.Click(JobRow(myJobs.View, "Afwasser"));
            detail = app.WaitFor<GoDetailActivity>();
            app.RunUntil(() => detail.FindViewById<TitleLTextField>(R.Id.go_detail_function).Text == "Afwasser", "my job's detail");
            Microsoft.Maui.DeviceLog.Clear();
            app.Click(detail.FindViewById<View>(R.Id.callButton));
            Assert.Contains("PhoneDialer: dial 0880002222", Microsoft.Maui.DeviceLog.Entries);
            app.Click(detail.FindViewById<Header>(R.Id.go_task_detail_header).NavigationLeftImageButton);
            app.RunUntil(() => !(app.Current is GoDetailActivity), "my job's detail to close");
            app.Back();
            Assert.True(app.WaitForFragment<HomeFragment>().View.IsShown);
            Assert.Equal(homeTitle, main.FindViewById<Header>(R.Id.header).NavigationBarTitle);
        }

        // Request Go onboarding, as sanne.student while the backend says she still needs onboarding: Subscribe on a job
        // opens the onboarding request, which explains itself, instead of applying; its button sends the request, which the
        // backend keeps; the detail's back button then returns to the jobs.
        [Fact]
        public void RequestOnboardingFromJob()
        {
            using var app = HostApp.Start();
            var go = app.Store.FindUser("sanne.student")["go"];
            go["needsOnboarding"] = true;
            app.LogIn("sanne.student", "Student123!");
            app.OpenFlyoutItem("go_joboverview_navigation_title");
            var overview = app.WaitForFragment<GoJobOverviewFragment>();
            app.RunUntil(() => JobTitles(overview.View).Contains("Garderobemedewerker"), "the open jobs");
            app.Click(JobRow(overview.View, "Garderobemedewerker"));
            var detail = app.WaitFor<GoDetailActivity>();
            var vm = (GoDetailViewModel)detail.ViewModel;
            app.RunUntil(() => vm.GoJob?.Function == "Garderobemedewerker" && vm.IsOnboardingNeeded, "the job's detail");
            app.Click((View)detail.FindViewById<SingleTextButtonBottomSheet>(R.Id.go_detail_bottomsheet).FirstTextButton);

            var request = app.WaitFor<GoRequestOnboardingActivity>();
            Assert.Equal(OnboardingFlow.Text(app, "go_application_onboardingRequest_description_body", MeltaVo.Core.Code.Common.Services.Text.TextType.Body), request.FindViewById<BodyMTextField>(R.Id.GoRequestOnboardingActivity_Description).Text);
            app.Click((View)request.FindViewById<SingleTextButtonBottomSheet>(R.Id.GoRequestOnboardingActivity_BottomSheet).FirstTextButton);
            Assert.Equal("REQUESTED", (string)go["onboardingRequest"]);
            Assert.Equal("GO-501", (string)go["onboardingJob"]);
            app.RunUntil(() => !(app.Current is GoRequestOnboardingActivity), "the request page to close");
            Assert.DoesNotContain(go["jobRequests"].AsArray(), r => (string)r["requestNumber"] == "GO-501");
            app.Click(app.WaitFor<GoDetailActivity>().FindViewById<Header>(R.Id.go_task_detail_header).NavigationLeftImageButton);
            app.WaitForFragment<GoJobOverviewFragment>();
        }

        // Start the Go sign-up (introduction, explanation, movie), as jan.jansen (no Go account yet): the flyout's Go
        // item opens the introduction; its movie button plays the Go movie and the header's back button returns; its register button
        // checks the registration status and opens the explanation, whose button (he is logged in) opens the wizard.
        [Fact]
        public void StartSignupIntroductionMovieExplanation()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("navigation_gojobalert_applyjobs_message");
            var intro = app.WaitFor<GoIntroductionActivity>();
            app.Click(intro.FindViewById<View>(R.Id.go_introduction_movie_button));
            var movie = app.WaitFor<GoMovieActivity>();
            Assert.Equal(MediaManager.Player.MediaPlayerState.Playing, MediaManager.CrossMediaManager.Current.State);
            app.Click(movie.FindViewById<Header>(R.Id.go_movie_header).NavigationLeftImageButton);
            Assert.Same(intro, app.WaitFor<GoIntroductionActivity>());

            app.Click(intro.FindViewById<View>(R.Id.go_introduction_next_button));
            var explanation = app.WaitFor<GoExplanationActivity>();
            Assert.True(explanation.FindViewById<View>(R.Id.GoExplanationActivity_ButtonBottom).Visibility != ViewStates.Visible);
            app.Click(explanation.FindViewById<View>(R.Id.GoExplanationActivity_ButtonTop));
            app.WaitFor<GoSignupTabBarActivity>();
        }

        // The sign-up wizard and its outcome, as jan.jansen: "not looking for flexible work" ends on the rejected
        // page; then, through the nine tabs: a malformed postal code is marked and a good one accepted, the job types
        // shown by name and one picked, its experience chosen and a too-short motivation marked, then the contact, personal and address
        // data, and the terms accepted; the backend keeps the registration and the assessment page shows, whose
        // button leads home.
        [Fact]
        public void SignupWizardAndOutcome()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var wizard = OpenWizard(app);
            var next = (BaseDefaultButton)wizard.FindViewById<DoubleTextButtonBottomSheet>(R.Id.goSignupTabBarActivityDoubleTextButtonBottomSheet).SecondTextButton;
            void Next() { app.RunUntil(() => next.IsShown && !next.IsDisabled, "the next button"); app.Click(next); }

            var searching = app.WaitForFragment<SearchingForJobsTabFragment>();
            app.RunUntil(() => Selectors(searching.View).Count() == 2, "the options");
            app.Click(Selectors(searching.View).ElementAt(1));
            Next();
            app.WaitFor<RejectedGoSignupActivity>();
            app.Back();
            Assert.Same(wizard, app.WaitFor<GoSignupTabBarActivity>());

            app.Click(Selectors(searching.View).ElementAt(0));
            Next();
            var region = app.WaitForFragment<RegionSelectionTabFragment>();
            var postalCode = region.View.FindViewById<InputFieldWithFeedback>(R.Id.inputFieldWithFeedbackPostalCode);
            app.Type(postalCode, "35");
            app.Click(next);
            Assert.Equal(InputFieldContentState.HintMessageNegative, postalCode.ContentState);
            app.Type(postalCode, "3511 ED");
            Next();

            var jobTypes = app.WaitForFragment<JobTypesSelectionTabFragment>();
            app.RunUntil(() => Selectors(jobTypes.View).Count() == 3, "the job types");
            Assert.Equal(new[] { "Horeca", "Evenementen", "Logistiek" }, Selectors(jobTypes.View).Select(s => s.Text));
            app.Click(Selectors(jobTypes.View).First());
            Next();

            var experience = app.WaitForFragment<WorkExperienceTabFragment>();
            app.RunUntil(() => Descendants(experience.View).OfType<DropDown>().Any(), "the experience rows");
            var dropDown = Descendants(experience.View).OfType<DropDown>().Single();
            app.Click(dropDown.GetChildAt(0));
            app.Click(Descendants(dropDown).OfType<BodyMTextField>().First(t => t.Text == "Meer dan 1 jaar"));
            var motivation = Descendants(experience.View).OfType<MultiLineInputField>().Single();
            motivation.EditText.Text = "Leuk";
            Next();
            Assert.Equal(FeedbackTextFieldState.Error, Descendants(experience.View).OfType<FeedbackTextField>().Single().State);
            Assert.Same(experience, app.WaitForFragment<WorkExperienceTabFragment>());
            motivation.EditText.RequestFocus();
            motivation.EditText.Text = "Ik heb twee jaar in de bediening van een druk restaurant gewerkt.";
            motivation.EditText.ClearFocus();
            Next();

            var contact = app.WaitForFragment<ContactInfoTabFragment>();
            app.Type(contact.View.FindViewById<InputFieldWithFeedback>(R.Id.input_field_with_feedback_phone_number), "0612345678");
            Next();

            var personal = app.WaitForFragment<PersonalInfoTabFragment>();
            app.Type(personal.View.FindViewById<InputFieldWithFeedback>(R.Id.inputFieldWithFeedbackFirstName), "Jan");
            app.Type(personal.View.FindViewById<InputFieldWithFeedback>(R.Id.inputFieldWithFeedbackInitials), "J.");
            app.Type(personal.View.FindViewById<InputFieldWithFeedback>(R.Id.inputFieldWithFeedbackSurname), "Jansen");
            personal.View.FindViewById<DatePicker>(R.Id.datePickerDateOfBirth).SelectedDate = new DateTime(2004, 5, 4);
            Next();

            var address = app.WaitForFragment<AddressInfoTabFragment>();
            app.Type(address.View.FindViewById<InputFieldWithFeedback>(R.Id.input_field_with_feedback_postal_code), "3511 ED");
            app.Type(address.View.FindViewById<InputFieldWithFeedback>(R.Id.input_field_with_feedback_house_number), "1");
            app.Type(address.View.FindViewById<InputFieldWithFeedback>(R.Id.input_field_with_feedback_street), "Stationsplein");
            app.Type(address.View.FindViewById<InputFieldWithFeedback>(R.Id.input_field_with_feedback_city), "Utrecht");
            Next();

            var privacy = app.WaitForFragment<PrivacyStatementTabFragment>();
            app.Click(privacy.View.FindViewById<View>(R.Id.privacyStatementSelector));
            Next();
            var assessment = app.WaitFor<GoAssessmentActivity>();
            var go = app.Store.FindUser("jan.jansen")["go"];
            Assert.Equal("PENDING", (string)go["registrationStatus"]);
            Assert.Equal("Jansen", (string)go["registration"]["person"]["surname"]);
            app.Click(assessment.FindViewById<View>(R.Id.GoAssessmentActivity_HomeButton));
            app.WaitForFragment<HomeFragment>();
        }

        // The sign-up outcome for a region Go does not serve yet, as jan.jansen: after the job type the wizard turns to
        // the mailing list, which shows its text and its checkbox's label; a malformed e-mail keeps Next disabled, an opt-out with an e-mail outlives a state reload, a good one is subscribed in the backend and the mailing list
        // result page shows with only its button home (the vacancies button is for those who decline), which leads home.
        [Fact]
        public void SignupOutsideRegionJoinsMailingList()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var wizard = OpenWizard(app);
            var next = (BaseDefaultButton)wizard.FindViewById<DoubleTextButtonBottomSheet>(R.Id.goSignupTabBarActivityDoubleTextButtonBottomSheet).SecondTextButton;
            void Next() { app.RunUntil(() => next.IsShown && !next.IsDisabled, "the next button"); app.Click(next); }

            var searching = app.WaitForFragment<SearchingForJobsTabFragment>();
            app.RunUntil(() => Selectors(searching.View).Count() == 2, "the options");
            app.Click(Selectors(searching.View).ElementAt(0));
            Next();
            app.Type(app.WaitForFragment<RegionSelectionTabFragment>().View.FindViewById<InputFieldWithFeedback>(R.Id.inputFieldWithFeedbackPostalCode), "9999 AA");
            Next();
            var jobTypes = app.WaitForFragment<JobTypesSelectionTabFragment>();
            app.RunUntil(() => Selectors(jobTypes.View).Count() == 3, "the job types");
            app.Click(Selectors(jobTypes.View).First());
            Next();

            var mailing = app.WaitForFragment<MailingListTabFragment>();
            Assert.Equal(OnboardingFlow.Text(app, "go_registration_mailingList_body", MeltaVo.Core.Code.Common.Services.Text.TextType.Body), mailing.View.FindViewById<BodyMTextField>(R.Id.mailingListBody).Text);
            var allow = mailing.View.FindViewById<CheckBoxSelector>(R.Id.mailingListAllowSelector);
            Assert.Equal(OnboardingFlow.Text(app, "go_registration_mailingList_selector_label", MeltaVo.Core.Code.Common.Services.Text.TextType.Label), allow.Text);
            app.Click(allow);
            var email = mailing.View.FindViewById<InputFieldWithFeedback>(R.Id.inputFieldWithFeedbackEmail);
            app.Type(email, "jan.jansen@");
            Assert.True(next.IsDisabled);
            app.Type(email, "jan.jansen@example.nl");
            app.Click(allow);
            var state = new MvvmCross.ViewModels.MvxBundle();
            mailing.ViewModel.SaveState(state);
            mailing.ViewModel.ReloadState(state);
            Assert.False(allow.IsChecked);
            app.Click(allow);
            Next();
            var result = app.WaitFor<MailingListResultActivity>();
            var entry = Assert.Single(app.Store.Root["goMailList"].AsArray());
            Assert.Equal("jan.jansen@example.nl", (string)entry["email"]);
            Assert.Equal(ViewStates.Gone, result.FindViewById<View>(R.Id.mailing_list_result_vacancies_button).Visibility);
            app.Click(result.FindViewById<View>(R.Id.mailing_list_result_home_button));
            app.WaitForFragment<HomeFragment>();
        }

        private static System.Collections.Generic.IEnumerable<string> JobTitles(View list) => Texts<TitleSTextField>(list, R.Id.GoJobView_TitleTextField);

        private static View JobRow(View list, string title)
        {
            View view = Descendants(list).OfType<TitleSTextField>().First(t => t.Id == R.Id.GoJobView_TitleTextField && t.Text == title);
            while (!(view.Parent is AndroidX.RecyclerView.Widget.RecyclerView))
                view = (View)view.Parent;
            return view;
        }

        private static GoSignupTabBarActivity OpenWizard(HostApp app)
        {
            app.OpenFlyoutItem("navigation_gojobalert_applyjobs_message");
            app.Click(app.WaitFor<GoIntroductionActivity>().FindViewById<View>(R.Id.go_introduction_next_button));
            app.Click(app.WaitFor<GoExplanationActivity>().FindViewById<View>(R.Id.GoExplanationActivity_ButtonTop));
            return app.WaitFor<GoSignupTabBarActivity>();
        }

        private static System.Collections.Generic.IEnumerable<BaseImageToggleButtonSelector> Selectors(View root)
            => Descendants(root).OfType<BaseImageToggleButtonSelector>();

    }
}
