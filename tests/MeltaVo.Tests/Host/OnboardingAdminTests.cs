/*
 * Drives the admin flow of the online onboarding through the app's screens against an in-memory
 * backend. Each test seeds the user's onboarding JSON in `app.Store` before logging in, clicks its
 * way through the flow with `WaitFor`/`WaitForFragment` handing over each next screen, and at the
 * end reads the same JSON nodes back to see what the app submitted. The seeding has to happen
 * before `LogInToOverview`, and `DeviceLog` is cleared right before a tap whose logged side effect
 * is asserted.
 */
using System.Linq;
using Android.Views;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Droid;
using MeltaVo.Droid.Code.CountrySearch;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Droid.Code.Onboarding.Preboarding;
using MeltaVo.Tests.Support;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.RadioGroups;
using Xunit;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign.Tabs;
using System.Text.Json.Nodes;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.Tabs;
using Microsoft.Maui;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MvvmCross.ViewModels;

namespace MeltaVo.Tests.Host
{
    // Jobs: the admin flow of the online onboarding, started from its step on the overview timeline of a
    // process in its online phase (seed: jan.jansen, the step set to ONLINE in the backend before the login).
    [Collection(AppCollection.Name)]
    public class OnboardingAdminTests
    {
        // Personal information: the profile refuses a social security number that fails the check and takes a valid
        // one; contact and address come filled in (the keyboard's Done on a malformed e-mail shows its error); the address's country is
        // picked again through its search button; the bank number is typed; an income position is chosen; the
        // confirmation shows what was entered and its continue submits the step; the backend holds it all.
        [Fact]
        public void PersonalInformationIsCheckedAndSubmitted()
        {
            using var app = OnboardingFlow.Start();
            // `onboarding` is the live node inside the store, so the app's later writes show up in
            // it; the assertions after the flow read it back without fetching it again.
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            onboarding["step"] = "ONLINE";
            // Filled at the income-position screen by its view model's `SaveState` and read again
            // after the flow to load a fresh view model. It is declared outside the lambda so that
            // both places can use it.
            var sroiState = new MvxBundle();
            var overview = OnboardingFlow.LogInToOverview(app);
            // The lambda holds the whole path from the timeline button to the confirmation's
            // continue. Everything the backend assertions depend on happens inside it.
            OnboardingFlow.ReturnsToOverview(app, overview, () =>
            {
                app.Click(OnboardingFlow.StepButton(app, overview, "onboarding_online_administration_timeline_personalinformation_title"));

                // The tab bar activity hosts every step's fragment. Its header is used at the
                // profile step to check the screen title.
                var tabBar = app.WaitFor<PersonalInformationTabBarActivity>();
                var introduction = app.WaitForFragment<PersonalInformationIntroductionFragment>().View;
                Assert.Contains(OnboardingFlow.Text(app, "onboarding_personalinformation_introduction_title", TextType.Title), WorkFlows.AllTexts(introduction));
                app.Click(introduction.FindViewById<View>(Resource.Id.personal_information_introduction_next_button));

                var profile = app.WaitForFragment<PersonalInformationProfileFragment>().View;
                var firstName = profile.FindViewById<InputFieldWithFeedback>(Resource.Id.AdministrationInfoFirstName);
                // The profile fields are filled asynchronously from the seeded user. Waiting for
                // the first name keeps the reads below from seeing empty fields.
                app.RunUntil(() => firstName.Text == "Jan", "the profile");
                Assert.Equal(OnboardingFlow.Text(app, "onboarding_personalinformation_profile_firstname_label", TextType.Label), firstName.HintText);
                Assert.Equal(OnboardingFlow.Text(app, "onboarding_personalinformation_profile_header_title", TextType.Title), tabBar.FindViewById<Header>(Resource.Id.header).NavigationBarTitle);
                Assert.Contains(OnboardingFlow.Text(app, "onboarding_personalinformation_profile_lastname_label", TextType.Label), WorkFlows.AllTexts(profile));
                Assert.Contains("Jansen", WorkFlows.AllTexts(profile));
                Assert.Contains("Nederlandse", WorkFlows.AllTexts(profile));
                var bsn = profile.FindViewById<InputFieldWithFeedback>(Resource.Id.AdministrationInfoBSN);
                // The first number is rejected: after next, the field is in the Error state and
                // the flow stays on the profile. The second number passes, and the wait for the
                // contact fragment only succeeds because of it.
                app.Type(bsn, "123456789");
                app.Click(profile.FindViewById<View>(Resource.Id.personal_information_profile_next_button));
                Assert.Equal(InputFieldContentState.Error, bsn.ContentState);
                app.Type(bsn, "111222333");
                app.Click(profile.FindViewById<View>(Resource.Id.personal_information_profile_next_button));

                var contact = app.WaitForFragment<PersonalInformationContactFragment>().View;
                var email = contact.FindViewById<InputFieldWithFeedback>(Resource.Id.PersonalInformationContactEmail);
                // Contact details also arrive asynchronously. The test waits for the seeded e-mail
                // before overwriting it.
                app.RunUntil(() => email.Text == "jan.jansen@example.nl", "the contact details");
                app.Type(email, "jan.jansen@");
                // Calling the editor action directly stands in for the keyboard's Done. `Settle`
                // lets the validation run before the error state and its feedback label are read.
                email.EditText.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
                app.Settle();
                Assert.Equal(InputFieldContentState.Error, email.ContentState);
                Assert.Equal(OnboardingFlow.Text(app, "onboarding_personalinformation_contact_invalid_email_label", TextType.Label), ((Android.Widget.TextView)email.FeedbackTextField).Text);
                // The well-formed e-mail is typed again so that the contact step can be left.
                app.Type(email, "jan.jansen@example.nl");
                app.Click(contact.FindViewById<View>(Resource.Id.personal_information_contact_next_button));

                var address = app.WaitForFragment<PersonalInformationAddressFragment>().View;
                // The street value is the sign that the address is loaded. Before it shows, the
                // country field may still be empty.
                app.RunUntil(() => address.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_street_value).Text == "Stationsplein", "the address");
                // The country field's image button opens the country search. Pressing Next on the
                // search input picks the typed country and returns to the tab bar activity.
                // Waiting for that activity makes sure the address's next button is tapped on the
                // right screen.
                app.Click((View)address.FindViewById<ActionInputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_country_value).ImageButton);
                var search = app.WaitFor<CountrySearchActivity>().FindViewById<ActionInputFieldWithFeedback>(Resource.Id.CountrySearch_LocationInputText);
                app.Type(search, "Nederland");
                search.EditText.OnEditorAction(Android.Views.InputMethods.ImeAction.Next);
                app.WaitFor<PersonalInformationTabBarActivity>();
                app.Click(address.FindViewById<View>(Resource.Id.next_button));

                var bank = app.WaitForFragment<PersonalInformationBankFragment>().View;
                // The bank number typed here shows up on the confirmation and in the backend's
                // `bank` node.
                app.Type(bank.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_bank_value), "NL91ABNA0417164300");
                app.Click(bank.FindViewById<View>(Resource.Id.personal_information_bank_next_button));

                var sroi = app.WaitForFragment<PersonalInformationSROIFragment>().View;
                var options = sroi.FindViewById<RadioGroup>(Resource.Id.PersonalInformationIncomeRadioBtnGroup);
                // The income positions are loaded into the radio group asynchronously. The last
                // option is picked, and the assertion after the flow shows that choice stored as
                // NO_BENEFIT.
                app.RunUntil(() => options.ChildCount > 1, "the income positions");
                app.Click(options.GetChildAt(options.ChildCount - 1));
                // The state is saved after the choice and before continue, so the bundle holds the
                // chosen position for the restore check at the end.
                app.WaitForFragment<PersonalInformationSROIFragment>().ViewModel.SaveState(sroiState);
                app.Click(sroi.FindViewById<View>(Resource.Id.personal_information_sroi_next_button));

                var confirmation = app.WaitForFragment<PersonalInformationConfirmationFragment>().View;
                // The confirmation fills its texts asynchronously. Once the number shows, the bank
                // number and the contact lines are already there to compare.
                app.RunUntil(() => confirmation.FindViewById<Android.Widget.TextView>(Resource.Id.personal_information_confirmation_ssn).Text == "111222333", "the confirmation");
                Assert.Equal("NL91ABNA0417164300", confirmation.FindViewById<Android.Widget.TextView>(Resource.Id.personal_information_confirmation_bank).Text);
                Assert.Contains(OnboardingFlow.Text(app, "onboarding_personalinformation_confirmation_contact_label", TextType.Label), WorkFlows.AllTexts(confirmation));
                Assert.Contains("jan.jansen@example.nl", WorkFlows.AllTexts(confirmation));
                Assert.Contains(OnboardingFlow.Text(app, "onboarding_personalinformation_confirmation_button_yes_action", TextType.Action), WorkFlows.AllTexts(confirmation));
                // This continue submits the step. The backend checks below depend on it.
                app.Click(confirmation.FindViewById<View>(Resource.Id.continue_button));
            });
            OnboardingFlow.LeaveOverview(app);
            var admin = onboarding["admin"];
            // All four values are read from the store node taken before the login, so they show
            // what the submission wrote.
            Assert.Equal("111222333", (string)admin["profile"]["socialSecurityNumber"]);
            Assert.Equal("NL91ABNA0417164300", (string)admin["bank"]["bankAccountNumber"]);
            Assert.Equal("NO_BENEFIT", (string)admin["sroi"]["incomePosition"]);
            Assert.True((bool)onboarding["doneSteps"]["PERSONAL_INFORMATION"]);

            // The income position screen restored from its saved state (before Prepare, as a recreated view loads it) saves the same choice.
            var restored = (PersonalInformationSROISubViewModel)app.Resolve<IMvxViewModelLoader>()
                .LoadViewModel(new MvxViewModelRequest(typeof(PersonalInformationSROISubViewModel)), sroiState);
            // The continue command runs on the view model rebuilt from the bundle. The income
            // position read afterwards shows the choice that view model saves.
            app.Await(restored.ButtonContinueClickedCommand.ExecuteAsync());
            Assert.Equal("NO_BENEFIT", (string)admin["sroi"]["incomePosition"]);
        }

        // The VUD: the introduction, the chapters of the terms (continue only once they are accepted), the confirmation
        // with the document's preview (the backend's PDF, shared from its header), then continue closes the flow and
        // the overview offers the signing step.
        [Fact]
        public void VudChaptersPreviewAndConfirmation()
        {
            using var app = OnboardingFlow.Start();
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            onboarding["step"] = "ONLINE";
            // `doneSteps` is replaced wholesale, so only these two steps count as done when the
            // user logs in.
            onboarding["doneSteps"] = new JsonObject { ["PERSONAL_INFORMATION"] = true, ["LBV"] = true };
            var overview = OnboardingFlow.LogInToOverview(app);
            OnboardingFlow.ReturnsToOverview(app, overview, () =>
            {
                app.Click(OnboardingFlow.StepButton(app, overview, "onboarding_online_administration_timeline_vud_title"));

                app.WaitFor<VUDTabBarActivity>();
                var introduction = app.WaitForFragment<VUDIntroductionFragment>().View;
                Assert.Contains(OnboardingFlow.Text(app, "onboarding_vud_introduction_title", TextType.Title), WorkFlows.AllTexts(introduction));
                app.Click(introduction.FindViewById<View>(Resource.Id.vud_introduction_next_button));

                var explanation = app.WaitForFragment<VUDExplanationFragment>().View;
                // Titles are read from the current activity's rows, and empty texts are dropped so
                // that only filled chapter rows are counted. The wait then expects exactly two.
                string[] Chapters() => OnboardingFlow.Rows(app.Current, Resource.Id.listItemTitle).Select(t => t.Text).Where(t => t.Length > 0).ToArray();
                app.RunUntil(() => Chapters().Length == 2, "the chapters");
                Assert.Equal(new[] { "Je uitzendovereenkomst", "Loon en vakantiegeld" }, Chapters());
                var next = explanation.FindViewById<BaseDefaultButton>(Resource.Id.VUDExplanationContinueButton);
                // Continue starts disabled and becomes enabled only after the terms checkbox is
                // ticked.
                Assert.True(next.IsDisabled);
                app.Click(explanation.FindViewById<Android.Widget.CheckBox>(Resource.Id.vud_explanation_terms));
                Assert.False(next.IsDisabled);
                app.Click(next);

                var confirmation = app.WaitForFragment<VUDConfirmationFragment>().View;
                app.Click(confirmation.FindViewById<View>(Resource.Id.vud_confirmation_show_preview));
                var preview = app.WaitFor<VUDDocumentPreviewActivity>();
                Assert.Equal(OnboardingFlow.Text(app, "onboarding_vud_preview_screentitle_title", TextType.Title), preview.FindViewById<Header>(Resource.Id.VUDDocumentPreviewHeader).NavigationBarTitle);
                var previewModel = (VUDDocumentPreviewViewModel)preview.ViewModel;
                // The preview path stays null until the backend's document has been stored. The
                // file is then read as text: its `%PDF` start marks it as a PDF, and the seeded
                // name shows it was made for this user.
                app.RunUntil(() => previewModel.FilePathPreviewFile != null, "the preview");
                var pdf = System.IO.File.ReadAllText(previewModel.FilePathPreviewFile);
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("Jan Jansen", pdf);
                // The log is cleared so that the share entry found below can only come from the
                // header's second right button.
                DeviceLog.Clear();
                app.Click((View)preview.FindViewById<Header>(Resource.Id.VUDDocumentPreviewHeader).NavigationSecondRightImageButton);
                Assert.Contains(DeviceLog.Entries, e => e.StartsWith("Share: file") && e.Contains("vudpreview.pdf"));
                // Going back returns to the confirmation. Its fragment is looked up again before
                // its button is tapped.
                app.Back();

                app.Click(app.WaitForFragment<VUDConfirmationFragment>().View.FindViewById<View>(Resource.Id.vud_confirmation_button));
            });
            // The result of this lookup of the signing step on the overview is not used.
            OnboardingFlow.StepButton(app, overview, "onboarding_online_administration_timeline_sign_title");
            OnboardingFlow.LeaveOverview(app);
        }

        // Signing with the bank (iDIN): the introduction and the explanation, the backend's banks listed and one chosen
        // (stored in the backend), the bank login check, then the finish selects the signing method and opens the
        // signing page of the backend in the browser.
        [Fact]
        public void SignWithTheChosenBank()
        {
            using var app = OnboardingFlow.Start();
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            onboarding["step"] = "ONLINE";
            onboarding["doneSteps"] = new JsonObject { ["PERSONAL_INFORMATION"] = true, ["LBV"] = true, ["VUD"] = true };
            var overview = OnboardingFlow.LogInToOverview(app);
            // No return-to-overview wrapper is used here, because the flow ends by opening the
            // signing page in the browser.
            app.Click(OnboardingFlow.StepButton(app, overview, "onboarding_online_administration_timeline_sign_title"));

            app.WaitFor<SignTabBarActivity>();
            var introduction = app.WaitForFragment<SignIntroductionFragment>().View;
            Assert.Contains(OnboardingFlow.Text(app, "onboarding_sign_introduction_title", TextType.Title), WorkFlows.AllTexts(introduction));
            app.Click(introduction.FindViewById<View>(Resource.Id.sign_introduction_button));
            var explanation = app.WaitForFragment<SignIdinExplanationFragment>().View;
            Assert.Contains(OnboardingFlow.Text(app, "onboarding_sign_explanation_bullet_one", TextType.Label), WorkFlows.AllTexts(explanation));
            app.Click(explanation.FindViewById<View>(Resource.Id.sign_idin_explanation_button));

            app.WaitForFragment<SignBankSelectionFragment>();
            // The two banks come from the backend. The row whose name matches is chosen from them.
            app.RunUntil(() => OnboardingFlow.Rows(app.Current, Resource.Id.sign_bank_selection_cell_name).Count == 2, "the banks");
            var bank = OnboardingFlow.Rows(app.Current, Resource.Id.sign_bank_selection_cell_name).Single(t => t.Text == "Tweede Bank");
            // The click goes to the name's parent, the whole cell. The choice is written to the
            // store at once, which is why its code can be checked right after.
            app.Click((View)bank.Parent);
            Assert.Equal("BANK2", (string)onboarding["selectedBank"]["code"]);

            // The yes answer on the bank-login check leads to the finish screen, which names the
            // bank chosen before.
            app.Click(app.WaitForFragment<SignBankLoginPossibilityFragment>().View.FindViewById<View>(Resource.Id.sign_bank_login_yes_button));
            var finish = app.WaitForFragment<SignFinishFragment>().View;
            Assert.Equal("Tweede Bank", finish.FindViewById<Android.Widget.TextView>(Resource.Id.sign_finish_bank).Text);
            Assert.Contains(OnboardingFlow.Text(app, "onboarding_sign_finish_title", TextType.Title), WorkFlows.AllTexts(finish));
            Assert.Contains(OnboardingFlow.Text(app, "onboarding_sign_finish_button_bank_action", TextType.Action), WorkFlows.AllTexts(finish));
            // The log is cleared so that only the finish button's browser entry can satisfy the
            // wait below.
            DeviceLog.Clear();
            app.Click(finish.FindViewById<View>(Resource.Id.sign_finish_button));
            // The entry must carry the account's signing page with the IDIN method. It is logged
            // asynchronously, so the test waits for it.
            app.RunUntil(() => DeviceLog.Entries.Any(e => e.StartsWith("Browser: open https://example.org/sign/ACC-1001?method=IDIN")), "the signing page");
            // The signing method and the step's done flag are written to the same onboarding node
            // that was seeded before the login.
            Assert.Equal("IDIN", (string)onboarding["signMethod"]);
            Assert.True((bool)onboarding["doneSteps"]["SIGN"]);
        }
    }
}
