/*
 * Drives the Android host app through three onboarding flows: the app tour from Home's tour card,
 * the LBV step, and signing with an SMS code. It uses the test host, which starts the app, taps
 * views and waits for activities, fragments or conditions. Each test starts its own app in a using
 * block, so the app is disposed when the test ends. The LBV and SMS tests first edit the stored
 * user's onboarding JSON so that logging in reaches the overview with the wanted step open. Their
 * assertions then read that same JSON node, which holds what the app sent. The class is in the
 * shared AppCollection, so xUnit does not run it in parallel with the collection's other test
 * classes.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV;
using MeltaVo.Core.ViewModels.Tour;
using MeltaVo.Droid;
using MeltaVo.Droid.Code.Home;
using MeltaVo.Droid.Code.Home.Cards;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.LBV;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.LBV.Tabs;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.OTPSign.Tabs;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign.Tabs;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Droid.Source.Views.Tour.GeneralTour;
using MeltaVo.Tests.Support;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.DatePickers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListItems;
using Xunit;
using AndroidHost = Android.AndroidHost;
using Microsoft.Maui;
using DatePicker = MileFen.Droid.Source.Molecules.DatePickers.DatePicker;
using static MeltaVo.Tests.Support.HostApp;

namespace MeltaVo.Tests.Host
{
    // Jobs whose views were missing: the app tour from Home, the LBV step and signing with an SMS code from
    // the onboarding overview.
    [Collection(AppCollection.Name)]
    public class OnboardingViewsTests
    {
        // The app tour from the tour card of Home as a guest (the in-app view: no finish page, its top button reads
        // "close"): its pages in order with their next buttons, the back key a page back, the last page's button returns to Home.
        [Fact]
        public void TourPagesFromTheHomeCard()
        {
            using var app = OnboardingFlow.Start();
            // Closing the language choice without logging in is what makes this run as a guest.
            app.CloseLanguageChoice();
            var main = app.WaitFor<MainActivity>();
            // The card is matched on its title as the app renders it: the text key is resolved
            // through OnboardingFlow.Text with the title text type.
            var title = OnboardingFlow.Text(app, "home_message_tour_title", TextType.Title);
            ExhaustedCard card = null;
            // RunUntil polls until the lambda returns true. The assignment inside the lambda keeps
            // the card it found for the next line.
            app.RunUntil(() => (card = ViewsOf<ExhaustedCard>(main).FirstOrDefault(c => c.TitleText == title)) != null, "the tour card");
            // Single makes the test fail if the card has no button, or more than one button, whose
            // text equals its right button text.
            app.Click(Descendants(card).OfType<BaseDefaultButton>().Single(b => b.Text == card.RightButtonText));

            var tour = app.WaitFor<GeneralTourView>();
            // The view model's page list supplies the expected titles, and it is also used to find
            // the shown page.
            var pages = ((GeneralTourViewModel)tour.ViewModel).TourPages;
            var pager = tour.FindViewById<ViewPager>(Resource.Id.vpTourPager);
            // The pager can hold several page views at once, so Page() picks the title TextView
            // whose text matches the current item's title and returns that TextView's parent. This
            // only finds the right page while the page titles differ from each other.
            View Page() => (View)Descendants(pager).OfType<TextView>()
                .First(t => t.Id == Resource.Id.text_general_tour_page_title && t.Text == pages[pager.CurrentItem].Title).Parent;
            Assert.Equal(6, pager.Adapter.Count);
            Assert.Equal(OnboardingFlow.Text(app, "generaltour_close_text"), tour.FindViewById<TextView>(Resource.Id.button_skip_explanation).Text);
            Assert.Equal(OnboardingFlow.Text(app, "generaltour_page1_title"), pages[0].Title);
            Assert.Equal(OnboardingFlow.Text(app, "generaltour_page1_body"), Page().FindViewById<TextView>(Resource.Id.text_general_tour_page_body).Text);

            // With 6 pages, i runs from 0 to 4. The test taps next five times and checks that
            // CurrentItem is 1, then 2, and so on up to 5.
            for (var i = 0; i < pages.Count - 1; i++)
            {
                app.Click(Page().FindViewById<View>(Resource.Id.button_general_tour_page_next));
                Assert.Equal(i + 1, pager.CurrentItem);
            }
            Assert.Same(tour, app.Current);
            // On the last page (index 5) the back key goes one page back, to index 4, and does not
            // close the tour.
            app.Back();
            Assert.Equal(pages.Count - 2, pager.CurrentItem);
            Assert.Same(tour, app.Current);
            // The first tap moves from index 4 back to the last page. The second tap, on the last
            // page's button, ends the tour.
            app.Click(Page().FindViewById<View>(Resource.Id.button_general_tour_page_next));
            app.Click(Page().FindViewById<View>(Resource.Id.button_general_tour_page_next));
            app.WaitForFragment<HomeFragment>();
            // The tour must either be gone from the host's activity list or be finishing.
            Assert.DoesNotContain(AndroidHost.Activities, a => a is GeneralTourView && !a.IsFinishing);
        }

        // The LBV step from the overview: the introduction, yes to the credit here, no other employer; a start date in
        // the past is refused (the field shows its error, continue stays disabled), today's is taken and stored; the
        // confirmation shows it with the document's preview, and yes submits the step, back on the overview.
        [Fact]
        public void LbvAnswersDateAndConfirmation()
        {
            using var app = OnboardingFlow.Start();
            // This is the same JSON node that the app reads at login and that the assertions later
            // read.
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            onboarding["step"] = "ONLINE";
            // This replaces the done steps with personal information only, so LBV is the step
            // offered next.
            onboarding["doneSteps"] = new JsonObject { ["PERSONAL_INFORMATION"] = true };
            var overview = OnboardingFlow.LogInToOverview(app);
            OnboardingFlow.ReturnsToOverview(app, overview, () =>
            {
                app.Click(OnboardingFlow.StepButton(app, overview, "onboarding_online_administration_timeline_lbv_title"));
                app.WaitFor<LBVTabBarActivity>();
                // Each answer waits for its fragment before tapping, because every page appears
                // only after the previous tap is handled.
                app.Click(app.WaitForFragment<LBVIntroductionFragment>().View.FindViewById<View>(Resource.Id.lbv_introduction_button));
                app.Click(app.WaitForFragment<LBVApplyFragment>().View.FindViewById<View>(Resource.Id.lbv_apply_yes_button));
                app.Click(app.WaitForFragment<LBVOtherEmployerFragment>().View.FindViewById<View>(Resource.Id.lbv_other_employer_no_button));

                var date = app.WaitForFragment<LBVDateSelectionFragment>().View;
                var picker = date.FindViewById<DatePicker>(Resource.Id.lbv_date_selection_date_picker);
                var next = date.FindViewById<BaseDefaultButton>(Resource.Id.lbv_date_selection_button);
                // Continue starts disabled, before any date is chosen.
                Assert.True(next.IsDisabled);
                picker.SelectedDate = DateTime.Today.AddDays(-1);
                // Settle lets the picker's change reach its bindings before the state is read.
                app.Settle();
                Assert.Equal(DatePickerContentState.Error, picker.ContentState);
                app.Click(next);
                // Tapping the disabled button stores nothing. The null-conditional allows the
                // admin node to be absent as well.
                Assert.Null(onboarding["admin"]?["lbv"]);
                picker.SelectedDate = DateTime.Today;
                app.Settle();
                Assert.False(next.IsDisabled);
                app.Click(next);

                var confirmation = app.WaitForFragment<LBVConfirmationFragment>().View;
                // Only after today's date is continued does the store hold the LBV answers.
                Assert.True((bool)onboarding["admin"]["lbv"]["taxReduction"]);
                // Only the yyyy-MM-dd prefix is compared, so any time part stored after it is
                // ignored.
                Assert.StartsWith(DateTime.Today.ToString("yyyy-MM-dd"), (string)onboarding["admin"]["lbv"]["taxReductionStartDate"]);
                Assert.Equal(ViewStates.Visible, confirmation.FindViewById<View>(Resource.Id.lbv_confirmation_date).Visibility);
                Assert.Equal(ViewStates.Visible, confirmation.FindViewById<View>(Resource.Id.lbv_confirmation_daldaren_active).Visibility);
                // With the tax reduction answered yes, the row for no tax reduction is hidden.
                Assert.Equal(ViewStates.Gone, confirmation.FindViewById<View>(Resource.Id.lbv_confirmation_no_tax_reduction).Visibility);

                app.Click(confirmation.FindViewById<View>(Resource.Id.lbv_confirmation_preview));
                var preview = (LBVDocumentPreviewViewModel)app.WaitFor<LBVDocumentPreviewActivity>().ViewModel;
                // The preview file path is set only after the preview is loaded, so the test waits
                // for it before reading the file.
                app.RunUntil(() => preview.FilePathPreviewFile != null, "the preview");
                Assert.Contains("loonheffingskorting: ja", System.IO.File.ReadAllText(preview.FilePathPreviewFile));
                app.Back();

                // After the back key, the confirmation fragment is fetched again rather than
                // reusing the earlier view.
                app.Click(app.WaitForFragment<LBVConfirmationFragment>().View.FindViewById<View>(Resource.Id.lbv_confirmation_yes_button));
            });
            // This is checked after ReturnsToOverview, once the flow is back on the overview.
            Assert.True((bool)onboarding["doneSteps"]["LBV"]);
            // The next step's button is looked up on the overview. Its result is not used.
            OnboardingFlow.StepButton(app, overview, "onboarding_online_administration_timeline_vud_title");
            OnboardingFlow.LeaveOverview(app);
        }

        // Signing with an SMS code, from the sign step's bank list ("my bank is missing", use SMS): the introduction;
        // the number page shows the known number, and continue with an empty new number shows the error and sends
        // nothing; a typed number reaches the backend and the finish page shows it; its continue selects the SMS method,
        // records the step and opens the signing page.
        [Fact]
        public void SignWithAnSmsCode()
        {
            using var app = OnboardingFlow.Start();
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            onboarding["step"] = "ONLINE";
            // With personal information, LBV and VUD marked done, the sign step is the one that
            // opens.
            onboarding["doneSteps"] = new JsonObject { ["PERSONAL_INFORMATION"] = true, ["LBV"] = true, ["VUD"] = true };
            var overview = OnboardingFlow.LogInToOverview(app);
            app.Click(OnboardingFlow.StepButton(app, overview, "onboarding_online_administration_timeline_sign_title"));
            app.Click(app.WaitForFragment<SignIntroductionFragment>().View.FindViewById<View>(Resource.Id.sign_introduction_button));
            app.Click(app.WaitForFragment<SignIdinExplanationFragment>().View.FindViewById<View>(Resource.Id.sign_idin_explanation_button));
            app.Click(app.WaitForFragment<SignBankSelectionFragment>().View.FindViewById<View>(Resource.Id.sign_bank_selection_missing_button));
            // The dialog shown after the missing-bank button is confirmed, which leads to the SMS
            // code flow.
            WorkFlows.ConfirmDialog(app);

            app.WaitFor<OTPTabBarActivity>();
            app.Click(app.WaitForFragment<SmsIntroductionFragment>().View.FindViewById<View>(Resource.Id.sms_introduction_button));
            var provide = app.WaitForFragment<SmsProvideFragment>().View;
            var known = provide.FindViewById<ListItem>(Resource.Id.sms_provide_known_phone);
            // The known number appears only once it has loaded, so the test waits until the row's
            // suffix text is not empty.
            app.RunUntil(() => !string.IsNullOrEmpty(known.SuffixText), "the known number");
            var error = provide.FindViewById<BaseTextField>(Resource.Id.sms_provide_error);
            // Continue is tapped with the new number field still empty.
            app.Click(provide.FindViewById<View>(Resource.Id.sms_provide_next_button));
            Assert.Equal(OnboardingFlow.Text(app, "onboarding_sign_sms_provide_submit_error", TextType.Label), error.Text);
            // The empty submit sends no phone number to the backend.
            Assert.Null(onboarding["otpPhoneNumber"]);

            app.Type(provide.FindViewById<InputFieldWithFeedback>(Resource.Id.sms_provide_new_phone), "06 98765432");
            app.Click(provide.FindViewById<View>(Resource.Id.sms_provide_next_button));
            // The number is stored exactly as typed, including the space.
            Assert.Equal("06 98765432", (string)onboarding["otpPhoneNumber"]);
            var finish = app.WaitForFragment<OTPFinishFragment>().View;
            Assert.Equal(OnboardingFlow.Text(app, "onboarding_sign_otp_finish_title", TextType.Title), finish.FindViewById<BaseTextField>(Resource.Id.otp_finish_title).Text);

            // Clearing the log first means only a browser entry written after continue can match
            // below.
            DeviceLog.Clear();
            app.Click(finish.FindViewById<View>(Resource.Id.otp_finish_continue_button));
            // The browser must open the signing page for the account with the OTP method.
            app.RunUntil(() => DeviceLog.Entries.Any(e => e.StartsWith("Browser: open https://example.org/sign/ACC-1001?method=OTP")), "the signing page");
            Assert.True((bool)onboarding["doneSteps"]["SIGN"]);
        }
    }
}
