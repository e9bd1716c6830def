using System.Linq;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Droid;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs;
using MeltaVo.Droid.Code.Onboarding.Preboarding;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs;
using MeltaVo.Tests.Support;
using SkiaSharp;
using System.Text.Json.Nodes;
using Xunit;

namespace MeltaVo.Tests.Host
{
    // Jobs: the identification flow of the online onboarding (ID document, selfie), started from its steps on
    // the overview timeline of a process in its online phase (seed: jan.jansen, the step set to ONLINE and the document's
    // country chosen in the backend before the login). The host's camera delivers blank placeholder photos.
    [Collection(AppCollection.Name)]
    public class OnboardingIdTests
    {
        // ID document: introduction, the identity card chosen among the document types, nearby check, criteria, then per
        // side its explanation, the shutter and the review; the first front photo is retaken from its review. Approving the
        // back submits the step: the backend holds both sides and the step is done, as the overview then shows.
        [Fact]
        public void IdentityCardFrontAndBackAreUploadedAndSubmitted()
        {
            using var app = OnboardingFlow.Start();
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            onboarding["step"] = "ONLINE";
            onboarding["idCountry"] = "NL";
            var overview = OnboardingFlow.LogInToOverview(app);
            OnboardingFlow.ReturnsToOverview(app, overview, () =>
            {
                app.Click(OnboardingFlow.StepButton(app, overview, "onboarding_online_identification_timeline_uploadidentity_title"));

                app.WaitFor<DocumentVerificationTabBarActivity>();
                app.Click(app.WaitForFragment<DocumentVerificationIntroductionFragment>().View.FindViewById<View>(Resource.Id.document_verification_introduction_next_button));

                var types = app.WaitForFragment<DocumentVerificationDocumentTypeSelectionFragment>().View;
                var identityCard = OnboardingFlow.Text(app, "onboarding_online_identification_uploadidentity_selectdocument_option_identitycard", TextType.Action);
                TextView[] Rows() => HostApp.Descendants(types).OfType<TextView>().Where(t => t.Id == Resource.Id.document_type_selection_item_text).ToArray();
                app.RunUntil(() => Rows().Length == 2, "the document types");
                Assert.Contains(OnboardingFlow.Text(app, "onboarding_online_identification_uploadidentity_helptext_action", TextType.Action), WorkFlows.AllTexts(types));
                app.Click(((View)Rows().Single(r => r.Text == identityCard).Parent).FindViewById<View>(Resource.Id.radio_button_selector));
                app.Click(types.FindViewById<View>(Resource.Id.document_verification_document_type_next_button));
                app.RunUntil(() => (string)onboarding["identityDocumentType"] == "IDENTITY_CARD", "the document type chosen");

                app.Click(app.WaitForFragment<DocumentVerificationNearbyCheckFragment>().View.FindViewById<View>(Resource.Id.document_verification_nearby_check_yes_button));
                var criteria = app.WaitForFragment<DocumentVerificationCriteriaFragment>().View;
                Assert.Contains(OnboardingFlow.Text(app, "onboarding_documentverification_photocriteria_explanation_one_label", TextType.Label), WorkFlows.AllTexts(criteria));
                app.Click(criteria.FindViewById<View>(Resource.Id.document_verification_criteria_next_button));
                app.Click(app.WaitForFragment<DocumentVerificationFrontsideExplanationFragment>().View.FindViewById<View>(Resource.Id.document_verification_frontside_explanation_next_button));

                TakePhoto(app, app.WaitForFragment<DocumentVerificationFrontsideCameraFragment>().View, Resource.Id.document_verification_frontside_camera_take_photo_button);
                var frontReview = app.WaitForFragment<DocumentVerificationFrontsideReviewFragment>().View;
                Assert.Contains(OnboardingFlow.Text(app, "onboarding_online_identification_uploadidentity_front_review_photo_label", TextType.Label), WorkFlows.AllTexts(frontReview));
                app.Click(frontReview.FindViewById<View>(Resource.Id.document_verification_frontside_review_retry_button));
                app.Click(app.WaitForFragment<DocumentVerificationFrontsideExplanationFragment>().View.FindViewById<View>(Resource.Id.document_verification_frontside_explanation_next_button));
                TakePhoto(app, app.WaitForFragment<DocumentVerificationFrontsideCameraFragment>().View, Resource.Id.document_verification_frontside_camera_take_photo_button);
                app.Click(app.WaitForFragment<DocumentVerificationFrontsideReviewFragment>().View.FindViewById<View>(Resource.Id.document_verification_frontside_review_approve_button));

                app.Click(app.WaitForFragment<DocumentVerificationBacksideExplanationFragment>().View.FindViewById<View>(Resource.Id.document_verification_backside_explanation_next_button));
                TakePhoto(app, app.WaitForFragment<DocumentVerificationBacksideCameraFragment>().View, Resource.Id.document_verification_backside_camera_take_photo_button);
                app.Click(app.WaitForFragment<DocumentVerificationBacksideReviewFragment>().View.FindViewById<View>(Resource.Id.document_verification_backside_review_approve_button));
            });
            // the overview: the document step is done (no action left), the selfie is next
            OnboardingFlow.StepButton(app, overview, "onboarding_online_identification_timeline_uploadselfie_title");
            var documentStep = OnboardingFlow.Rows(overview, Resource.Id.title).Single(t => t.Text == OnboardingFlow.Text(app, "onboarding_online_identification_timeline_uploadidentity_title", TextType.Title));
            Assert.NotEqual(ViewStates.Visible, ((View)documentStep.Parent).FindViewById<View>(Resource.Id.btnSubflowAction).Visibility);
            OnboardingFlow.LeaveOverview(app);
            Assert.Equal("IDENTITY_CARD", (string)onboarding["identityDocumentType"]);
            Assert.NotEmpty(System.Convert.FromBase64String((string)onboarding["files"]["FRONT"]));
            Assert.NotEmpty(System.Convert.FromBase64String((string)onboarding["files"]["BACK"]));
            Assert.True((bool)onboarding["doneSteps"]["UPLOAD_IDENTITY_DOCUMENT"]);
        }

        // Selfie: with the document uploaded (its front in the backend), the two explanations (the second shows the front
        // fetched from the backend), the front camera's shutter and the review; approving uploads the selfie and submits the
        // step, so the identity verification is complete and the overview no longer offers the selfie.
        [Fact]
        public void SelfieIsUploadedAndSubmitted()
        {
            using var app = OnboardingFlow.Start();
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            onboarding["step"] = "ONLINE";
            onboarding["idCountry"] = "NL";
            onboarding["identityDocumentType"] = "IDENTITY_CARD";
            onboarding["doneSteps"] = new JsonObject { ["UPLOAD_IDENTITY_DOCUMENT"] = true };
            using (var front = new SKBitmap(1600, 1000))
            {
                front.Erase(SKColors.White);
                onboarding["files"] = new JsonObject { ["FRONT"] = System.Convert.ToBase64String(front.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray()) };
            }
            var overview = OnboardingFlow.LogInToOverview(app);
            OnboardingFlow.ReturnsToOverview(app, overview, () =>
            {
                app.Click(OnboardingFlow.StepButton(app, overview, "onboarding_online_identification_timeline_uploadselfie_title"));

                app.WaitFor<SelfieVerificationTabBarActivity>();
                app.Click(app.WaitForFragment<SelfieVerificationExplanationPartOneFragment>().View.FindViewById<View>(Resource.Id.selfie_verification_explanation_one_next_button));
                var partTwo = app.WaitForFragment<SelfieVerificationExplanationPartTwoFragment>();
                app.RunUntil(() => partTwo.FilePathPhotoFrontsideDocument != null, "the document's front");
                app.Click(partTwo.View.FindViewById<View>(Resource.Id.selfie_verification_explanation_two_next_button));

                TakePhoto(app, app.WaitForFragment<SelfieVerificationCameraFragment>().View, Resource.Id.selfie_verification_camera_take_photo_button);
                var review = app.WaitForFragment<SelfieVerificationReviewFragment>();
                app.RunUntil(() => review.FilePathSelfie != null, "the selfie on the review");
                Assert.Contains(OnboardingFlow.Text(app, "onboarding_online_identification_uploadidentity_selfie_review_photo", TextType.Label), WorkFlows.AllTexts(review.View));
                app.Click(review.View.FindViewById<View>(Resource.Id.selfie_verification_review_approve_button));
            });
            var selfieStep = OnboardingFlow.Rows(overview, Resource.Id.title).Single(t => t.Text == OnboardingFlow.Text(app, "onboarding_online_identification_timeline_uploadselfie_title", TextType.Title));
            Assert.NotEqual(ViewStates.Visible, ((View)selfieStep.Parent).FindViewById<View>(Resource.Id.btnSubflowAction).Visibility);
            OnboardingFlow.LeaveOverview(app);
            Assert.NotEmpty(System.Convert.FromBase64String((string)onboarding["files"]["SELFIE"]));
            Assert.True((bool)onboarding["doneSteps"]["UPLOAD_SELFIE"]);
            Assert.True((bool)onboarding["doneSteps"]["VERIFY_IDENTITY"]);
        }

        // The restart: on the personal information's profile, "wrong information" and the dialog's retake ask the backend to
        // restart the identification (its files and steps dropped) and open the document verification again; back from
        // there, the overview offers the document step once more.
        [Fact]
        public void WrongPersonalInformationRestartsIdentification()
        {
            using var app = OnboardingFlow.Start();
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            onboarding["step"] = "ONLINE";
            onboarding["idCountry"] = "NL";
            onboarding["identityDocumentType"] = "PASSPORT";
            onboarding["doneSteps"] = new JsonObject { ["UPLOAD_IDENTITY_DOCUMENT"] = true, ["UPLOAD_SELFIE"] = true, ["VERIFY_IDENTITY"] = true };
            onboarding["files"] = new JsonObject { ["FRONT"] = "AQID", ["SELFIE"] = "BAUG" };
            var overview = OnboardingFlow.LogInToOverview(app);
            OnboardingFlow.ReturnsToOverview(app, overview, () =>
            {
                app.Click(OnboardingFlow.StepButton(app, overview, "onboarding_online_administration_timeline_personalinformation_title"));
                app.WaitFor<PersonalInformationTabBarActivity>();
                app.Click(app.WaitForFragment<PersonalInformationIntroductionFragment>().View.FindViewById<View>(Resource.Id.personal_information_introduction_next_button));
                app.Click(app.WaitForFragment<PersonalInformationProfileFragment>().View.FindViewById<View>(Resource.Id.personal_information_profile_wrong_info_button));
                WorkFlows.ConfirmDialog(app);

                app.WaitFor<DocumentVerificationTabBarActivity>();
                app.WaitForFragment<DocumentVerificationIntroductionFragment>();
                Assert.Null(onboarding["files"]);
                Assert.Null(onboarding["identityDocumentType"]);
                Assert.Null(onboarding["doneSteps"]["UPLOAD_IDENTITY_DOCUMENT"]);
                app.Back();
            });
            OnboardingFlow.StepButton(app, overview, "onboarding_online_identification_timeline_uploadidentity_title");
            OnboardingFlow.LeaveOverview(app);
        }

        /// <summary>The shutter of the camera tab on screen, once its camera shows a preview; runs until the photo is taken.</summary>
        private static void TakePhoto(HostApp app, View camera, int shutterId)
        {
            var shutter = camera.FindViewById<View>(shutterId);
            app.RunUntil(() => shutter.Visibility == ViewStates.Visible, "the shutter");
            app.Click(shutter);
        }
    }
}
