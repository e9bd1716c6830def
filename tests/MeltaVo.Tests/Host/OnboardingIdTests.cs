using System.Linq;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Droid;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs;
using MeltaVo.Droid.Code.Onboarding.Preboarding;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Host
{
    // Jobs (issue 16): the identification flow of the online onboarding (ID document, selfie), started from its steps on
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
            app.LogIn("jan.jansen", "Welkom123!");
            OnboardingFlow.OpenFromHomeCard(app);
            var overview = app.WaitFor<OnlineOnboardingOverviewActivity>();
            OnboardingFlow.ReturnsToOverview(app, overview, () =>
            {
                app.Click(OnboardingFlow.StepButton(app, overview, "onboarding_online_identification_timeline_uploadidentity_title"));

                app.WaitFor<DocumentVerificationTabBarActivity>();
                app.Click(app.WaitForFragment<DocumentVerificationIntroductionFragment>().View.FindViewById<View>(Resource.Id.document_verification_introduction_next_button));

                var types = app.WaitForFragment<DocumentVerificationDocumentTypeSelectionFragment>().View;
                var identityCard = OnboardingFlow.Text(app, "onboarding_online_identification_uploadidentity_selectdocument_option_identitycard", TextType.Action);
                TextView[] Rows() => HostApp.Descendants(types).OfType<TextView>().Where(t => t.Id == Resource.Id.document_type_selection_item_text).ToArray();
                app.RunUntil(() => Rows().Length == 2, "the document types");
                app.Click((View)Rows().Single(r => r.Text == identityCard).Parent);
                app.Click(types.FindViewById<View>(Resource.Id.document_verification_document_type_next_button));

                app.Click(app.WaitForFragment<DocumentVerificationNearbyCheckFragment>().View.FindViewById<View>(Resource.Id.document_verification_nearby_check_yes_button));
                app.Click(app.WaitForFragment<DocumentVerificationCriteriaFragment>().View.FindViewById<View>(Resource.Id.document_verification_criteria_next_button));
                app.Click(app.WaitForFragment<DocumentVerificationFrontsideExplanationFragment>().View.FindViewById<View>(Resource.Id.document_verification_frontside_explanation_next_button));

                TakePhoto(app, app.WaitForFragment<DocumentVerificationFrontsideCameraFragment>().View, Resource.Id.document_verification_frontside_camera_take_photo_button);
                var frontReview = app.WaitForFragment<DocumentVerificationFrontsideReviewFragment>().View;
                app.Click(frontReview.FindViewById<View>(Resource.Id.document_verification_frontside_review_retry_button));
                app.Click(app.WaitForFragment<DocumentVerificationFrontsideExplanationFragment>().View.FindViewById<View>(Resource.Id.document_verification_frontside_explanation_next_button));
                TakePhoto(app, app.WaitForFragment<DocumentVerificationFrontsideCameraFragment>().View, Resource.Id.document_verification_frontside_camera_take_photo_button);
                app.Click(app.WaitForFragment<DocumentVerificationFrontsideReviewFragment>().View.FindViewById<View>(Resource.Id.document_verification_frontside_review_approve_button));

                app.Click(app.WaitForFragment<DocumentVerificationBacksideExplanationFragment>().View.FindViewById<View>(Resource.Id.document_verification_backside_explanation_next_button));
                TakePhoto(app, app.WaitForFragment<DocumentVerificationBacksideCameraFragment>().View, Resource.Id.document_verification_backside_camera_take_photo_button);
                app.Click(app.WaitForFragment<DocumentVerificationBacksideReviewFragment>().View.FindViewById<View>(Resource.Id.document_verification_backside_review_approve_button));
            });
            OnboardingFlow.LeaveOverview(app);
            Assert.Equal("IDENTITY_CARD", (string)onboarding["identityDocumentType"]);
            Assert.NotEmpty(System.Convert.FromBase64String((string)onboarding["files"]["FRONT"]));
            Assert.NotEmpty(System.Convert.FromBase64String((string)onboarding["files"]["BACK"]));
            Assert.True((bool)onboarding["doneSteps"]["UPLOAD_IDENTITY_DOCUMENT"]);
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
