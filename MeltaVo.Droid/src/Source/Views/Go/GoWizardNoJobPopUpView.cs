/*
 * Full-screen popup activity with a transparent theme, showing the GoWizardNoJobsPopUpViewModel
 * screen. OnCreate stretches the window, gives the scroll view a white rounded background, hides
 * the soft keyboard on any touch of the wrapper and binds a blocking loader to the view model's
 * IsLoaderVisible flag. OnDestroy switches the loader off and detaches the touch handler.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core.ViewModels.Go.GoWizardJobsPopups;
using MeltaVo.Droid.Code.Common;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Droid.Source.Utilities;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Loaders;

namespace MeltaVo.Droid.Source.Views.Go
{
    /// <summary>
    ///  Go wizard no job pop up view
    /// </summary>
    [Activity( Label = "GoWizardNoJobPopUp", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden, Theme = "@style/Theme.Transparent" )]
    public class GoWizardNoJobPopUpView : BaseView<GoWizardNoJobsPopUpViewModel>
    {
        /// <summary>
        /// Created in OnCreate before SetDataBinding, because the binding targets this instance.
        /// </summary>
        private IBlockingLoader _blockingLoader;
        private LinearLayout _wrapper;

        /// <summary>
        /// Public constructor
        /// </summary>
        public GoWizardNoJobPopUpView() : base( Resource.Layout.ScreenGoWizardNoJobPopUpView )
        {
        }

        /// <summary>
        /// OnCreate method
        /// </summary>
        /// <param name="bundle"></param>
        protected override void OnCreate( Bundle bundle )
        {
            base.OnCreate( bundle );

            // Must run before SetDataBinding, since binding to a null loader would leave
            // IsLoaderVisible without a target.
            _blockingLoader = new BlockingLoader( this );

            // Makes the window fill the screen in both directions, so the wrapper's touch area
            // covers the whole popup.
            Window.SetLayout( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent );

            _wrapper = FindViewById<LinearLayout>( Resource.Id.wrapper );
            _wrapper.Touch += OnWrapperClicked;
            SetDataBinding();

            var scroolView = FindViewById<ScrollView>( Resource.Id.scrollView );
            // The drawable is built on every OnCreate, so each new activity instance gets its own
            // background.
            scroolView.Background = SetRoundedBackgroundCorner();
        }

        /// <summary>
        /// OnDestroy method
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if ( _blockingLoader != null )
            {
                // Turns the overlay off so it does not outlive the activity even if the view model
                // still reports the loader as visible.
                _blockingLoader.Active = false;
            }

            if ( _wrapper != null )
            {
                _wrapper.Touch -= OnWrapperClicked;
            }
        }

        private GradientDrawable SetRoundedBackgroundCorner()
        {
            var popUpBackGround = new GradientDrawable();
            popUpBackGround.SetColor( Color.White );
            // GradientDrawable takes the radius in pixels, so the rounding looks smaller on denser
            // screens.
            popUpBackGround.SetCornerRadius( 10 );

            return popUpBackGround;
        }

        private void OnWrapperClicked( object sender, View.TouchEventArgs e )
        {
            // Any touch on the wrapper dismisses the keyboard, whichever child or gesture started
            // it.
            KeyboardUtilities.HideKeyboard( _wrapper, this );
        }

        /// <summary>
        /// SetDataBinding method
        /// </summary>
        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<GoWizardNoJobPopUpView, GoWizardNoJobsPopUpViewModel>();
            set.Bind( _blockingLoader ).For( p => p.Active ).To( vm => vm.IsLoaderVisible );
            set.Apply();
        }
    }
}
