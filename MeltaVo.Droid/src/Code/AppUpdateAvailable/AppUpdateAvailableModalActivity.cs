/*
 * Shows an app-update prompt as a full-screen modal over a transparent theme, reusing an
 * image-and-actions modal layout. OnCreate replaces the modal's content area with a single body
 * text field. It then binds the image, title, body and both buttons to the view model, so the
 * button commands decide what happens next. Fade transitions are applied both on opening and when
 * Finish is called, and the hardware back button cannot close the modal.
 */
using Android.App;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.ImageActionModalContents;
using MeltaVo.Core.Code.AppUpdateAvailable;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Converters;

namespace MeltaVo.Droid.Code.AppUpdateAvailable
{
    [Activity(Theme = "@style/Theme.Transparant.Modal")]
    public class AppUpdateAvailableModalActivity : BaseActivity<AppUpdateAvailableModalViewModel>
    {
        private ImageActionModalContent _imageActionModalContent;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Called right after base.OnCreate so the fade-in animation replaces the default
            // opening transition.
            OverridePendingTransition(Resource.Animation.popup_talk_bubble_fade_in, Resource.Animation.popup_talk_bubble_fade_out);

            SetContentView(Resource.Layout.activity_app_update_available_modal);
            _imageActionModalContent = FindViewById<ImageActionModalContent>(Resource.Id.imageActionModalContent);

            // The tagline is hidden and the content container is emptied before the body field is
            // added, so the body text is the only content under the title.
            _imageActionModalContent.TextFieldTagline.IsHidden = true;

            var bodyTextField = new BodyMTextField(this);
            _imageActionModalContent.ContentContainer.RemoveAllViews();
            _imageActionModalContent.ContentContainer.AddView(bodyTextField);

            var set = this.CreateBindingSet<AppUpdateAvailableModalActivity, AppUpdateAvailableModalViewModel>();

            set.Bind(_imageActionModalContent.ImageView).For(x => x.ImageResource).To(vm => vm.ImageResourceBackground);
            set.Bind(_imageActionModalContent.ImageView).For(x => x.HasMask).To(vm => vm.HasCurve);

            set.Bind(_imageActionModalContent.ButtonPositive).For(x => x.Text).To(vm => vm.PositiveButtonText);
            set.Bind(_imageActionModalContent.ButtonPositive).For(x => x.ClickCommand).To(vm => vm.PositiveButtonClickCommand);

            set.Bind(_imageActionModalContent.ButtonNegative).For(x => x.Text).To(vm => vm.NegativeButtonText);
            set.Bind(_imageActionModalContent.ButtonNegative).For(x => x.ClickCommand).To(vm => vm.NegativeButtonClickCommand);
            // The button is hidden while HideCancelButton is set (a forced update).
            set.Bind(_imageActionModalContent.ButtonNegative).For(x => x.IsHidden).To(vm => vm.HideCancelButton);

            set.Bind(_imageActionModalContent.TextFieldTitle).For(x => x.Text).To(vm => vm.TitleText);

            set.Bind(bodyTextField).For(x => x.Text).To(vm => vm.BodyText);

            set.Apply();

            // Stretching the window to match its parent on both axes makes the transparent modal
            // cover the whole screen.
            Window.SetLayout(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.MatchParent);

            // The flag is set here and again in OnResume before base.OnResume, so it is already
            // true whenever the base class resumes.
            ActionMessageBroadcastListenerRegistered = true;
        }

        protected override void OnResume()
        {
            ActionMessageBroadcastListenerRegistered = true;
            base.OnResume();
        }

        public override void Finish()
        {
            base.Finish();
            // The exit animation is set after base.Finish so that it applies to this closing
            // transition.
            OverridePendingTransition(Resource.Animation.popup_talk_bubble_fade_out, Resource.Animation.popup_bottom_anchor_fade_out);
        }

        public override void OnBackPressed()
        {
            // The back button is ignored so the modal stays open.
        }
    }
}
