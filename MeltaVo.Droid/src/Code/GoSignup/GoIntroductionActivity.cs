/*
 * Sets up a static screen over the meltavo_go_introduction layout: OnCreate inflates it, looks up
 * the header, content container and scroll view, and builds a BlockingLoader for this activity.
 * SetStyling then pads the content below the transparent status bar, and SetDataBinding wires the
 * loader, the header's look and its back action to GoIntroductionViewModel. Both helpers run only
 * after every field is assigned, because they dereference those fields.
 */
using System.Linq.Expressions;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.GoSignup;
using MeltaVo.Droid.Code.Common;
using Android.App;
using Android.Widget;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Buttons;

namespace MeltaVo.Droid.Code.GoSignup
{
    [Activity(Label = "RejectedGoSignupActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class GoIntroductionActivity : BaseActivity<GoIntroductionViewModel>
    {
        private Header _header;
        private MileFen.Droid.Source.Molecules.Containers.Container _containerContent;
        private IBlockingLoader _blockingLoader;
        private ScrollView _scrollView;

        //Screen lifecycle
        protected override void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.meltavo_go_introduction);

            _header = FindViewById<Header>(Resource.Id.go_introduction_header)!;

            _containerContent = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.gosignup_fragment_container_content)!;

            _scrollView = FindViewById<ScrollView>(Resource.Id.gosignup_fragment_scrollview)!;

            // The loader is created in code rather than found in the layout, and SetDataBinding
            // binds it, so it must exist before that call.
            _blockingLoader = new BlockingLoader(this);

            SetStyling();
            SetDataBinding();
        }

        private void SetStyling()
        {
            MakeStatusBarTransparent();
            var statusBarHeight = ActivityUtils.GetStatusBarHeightInDp();
            // Content starts 60 below the status bar height; for example, a height of 24 gives a
            // top padding of 84.
            _containerContent.PaddingTop = (float)statusBarHeight + 60f;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<GoIntroductionActivity, GoIntroductionViewModel>();

            // The loader stays active while the view model's LoaderTask has not completed, so it
            // blocks the screen during that work.
            bindingSet.Bind(_blockingLoader).For(p => p.Active).To(vm => vm.LoaderTask.IsNotCompleted);

            bindingSet.Bind(_header).For(p => p.LeftImageButtonResource).To(vm => vm.LeftImageResource);
            bindingSet.Bind(_header).For(p => p.LeftImageButtonCommand).To(vm => vm.BackCommand);
            bindingSet.Bind(_header).For(p => p.BackgroundColor).To(vm => vm.HeaderColor);

            bindingSet.Bind(_header.NavigationBar.LeftImageButton).For(p => p.ImageTintIdle).To(vm => vm.HeaderTintButtonColor);

            bindingSet.Bind(_header.NavigationBar.Divider).For(p => p.IsHidden).To(vm => vm.HideDivider);

            // None of the bindings above take effect until Apply runs.
            bindingSet.Apply();
        }
    }
}
