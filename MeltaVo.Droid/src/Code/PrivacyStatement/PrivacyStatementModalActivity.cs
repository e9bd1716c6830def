/*
 * Shows a privacy-statement modal that slides up on a transparent theme, fills a shared
 * image-action layout from the view model through MvvmCross bindings, and slides back out on
 * finish. OnCreate creates the loader presenter, hides the tagline and negative button, puts a
 * Link view in the content area, then applies one binding set. IsLoading follows the accept task,
 * so a blocking loader shows while that task runs.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Droid.Code.Common;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.PrivacyStatement;
using MeltaVo.Droid.Source.Utilities;
using MileFen.Droid.Source.Atoms.Links;

namespace MeltaVo.Droid.Code.PrivacyStatement
{   
    [Activity(Theme = "@style/Theme.Transparant.Modal")]
    public class PrivacyStatementModalActivity : BaseActivity<PrivacyStatementModalViewModel>
    {       
        #region bindings

        private MileFen.Droid.Source.Molecules.ImageActionModalContents.ImageActionModalContent _imageActionModalContent;

        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                // The call is null-conditional, so a value set before OnCreate builds the
                // presenter is stored but not forwarded. Every later set passes the new state with
                // the same key.
                _blockingLoaderPresenter?.Request(_isLoading, "LoadingQuickSupport");
            }
        }
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            OverridePendingTransition(Resource.Animation.modal_animation_bottom_slide_in, Resource.Animation.modal_animation_top_slide_out);
            SetContentView(Resource.Layout.TransparantModalActivity);

            // Created before set.Apply so the first IsLoading value pushed by the binding reaches
            // it. The presenter gets a factory for the BlockingLoader rather than an instance.
            if (_blockingLoaderPresenter == null)
            {
                _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));
            }

            _imageActionModalContent = FindViewById<MileFen.Droid.Source.Molecules.ImageActionModalContents.ImageActionModalContent>(Resource.Id.privacy_statement_image_action_modal);

            //Hardcoded modal content attached
            _imageActionModalContent.TextFieldTagline.IsHidden = true;
            _imageActionModalContent.ButtonNegative.IsHidden = true;

            //Add Link content to modal
            var link = new Link(this);
            // Emptying the container first leaves the Link as its only child, which the body-text
            // bindings below target.
            _imageActionModalContent.ContentContainer.RemoveAllViews();
            _imageActionModalContent.ContentContainer.AddView(link);

            var set = this.CreateBindingSet<PrivacyStatementModalActivity, PrivacyStatementModalViewModel>();
            set.Bind(_imageActionModalContent.ImageView).For(x => x.ImageResource).To(vm => vm.ImageResourceBackground);
            set.Bind(_imageActionModalContent.ImageView).For(x => x.HasMask).To(vm => vm.HasCurve);

            set.Bind(_imageActionModalContent.ButtonPositive).For(x => x.Text).To(vm => vm.PositiveButtonText);
            set.Bind(_imageActionModalContent.ButtonPositive).For(x => x.ClickCommand).To(vm => vm.PositiveButtonClickCommand);

            set.Bind(_imageActionModalContent.TextFieldTitle).For(x => x.Text).To(vm => vm.TitleText);

            set.Bind(link).For(x => x.Text).To(vm => vm.BodyText);
            set.Bind(link).For(x => x.ClickableTextOne).To(vm => vm.ClickableText);
            set.Bind(link).For(x => x.ClickableTextOneClick).To(vm => vm.PrivacyStatementClickCommand);

            // IsNotCompleted stays true while the accept task runs and turns false once it
            // finishes in any way, which drives IsLoading and so the loader.
            set.Bind(this).For(v => v.IsLoading).To(vm => vm.AcceptPrivacyStatementTask.IsNotCompleted);

            set.Apply();

            Window.SetLayout(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);            
            ActionMessageBroadcastListenerRegistered = true;
        }        

        /// <summary>
        /// Returns true for every back press, whatever the loading state.
        /// </summary>
        public override bool IsBackPressHandled() => true;

        protected override void OnResume()
        {
            ActionMessageBroadcastListenerRegistered = true;
            base.OnResume();
        }

        public override void Finish()
        {
            base.Finish();
            // Called right after base.Finish, which is when Android applies a transition override
            // for a closing activity.
            OverridePendingTransition(Resource.Animation.modal_animation_top_slide_out, Resource.Animation.modal_animation_bottom_slide_out);
        }
    }
}
