/*
 * Shows the meltavo_go_rejected layout with a scroll-aware header and a back action. OnCreate
 * looks up the header, content container and scroll view. SetStyling then pads the content below
 * the transparent status bar, and SetDataBinding ties the header's icon, back command and colours
 * to RejectedGoSignupViewModel. OnResume links the header to the scroll view and OnPause unlinks
 * it, each before calling the base method, so the effect is attached only while the screen is in
 * front.
 */
using System.Linq.Expressions;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.GoSignup;
using MeltaVo.Droid.Code.Common;
using Android.App;
using Android.Widget;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;

namespace MeltaVo.Droid.Code.GoSignup
{
    [Activity(Label = "RejectedGoSignupActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class RejectedGoSignupActivity : BaseActivity<RejectedGoSignupViewModel>
    {
        private Header _header;
        private MileFen.Droid.Source.Molecules.Containers.Container _containerContent;
        private ScrollView _scrollView;

        //Screen lifecycle
        protected override void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Each lookup below depends on this layout being set first.
            SetContentView(Resource.Layout.meltavo_go_rejected);

            _header = FindViewById<Header>(Resource.Id.meltavo_rejected_gosignup_header)!;

            // The container and scroll view ids are shared with the introduction layout, so each
            // id must exist in meltavo_go_rejected.
            _containerContent = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.gosignup_fragment_container_content)!;

            _scrollView = FindViewById<ScrollView>(Resource.Id.gosignup_fragment_scrollview)!;

            SetStyling();
            SetDataBinding();
        }

        //Screen lifecycle
        protected override void OnResume()
        {
            // This pairs with RemoveScrollEffectToHeader in OnPause, so each resume is matched by
            // one removal.
            AddScrollEffectToHeaderContent();

            base.OnResume();
        }

        protected override void OnPause()
        {
            RemoveScrollEffectToHeader();

            base.OnPause();
        }

        private void SetStyling()
        {
            MakeStatusBarTransparent();
            var statusBarHeight = ActivityUtils.GetStatusBarHeightInDp();
            // Top padding is the status bar height plus 60; for example, 24 gives 84.
            _containerContent.PaddingTop = (float)statusBarHeight + 60f;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<RejectedGoSignupActivity, RejectedGoSignupViewModel>();

            // The back icon and its command come from the view model, so the back action is
            // decided there.
            bindingSet.Bind(_header).For(p => p.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            bindingSet.Bind(_header).For(p => p.LeftImageButtonCommand).To(vm => vm.BackCommand);

            bindingSet.Bind(_header).For(p => p.BackgroundColor).To(vm => vm.HeaderBackGrounColor);
            bindingSet.Bind(_header.NavigationBar).For(v => v.TextAndButtonTintColor).To(vm => vm.HeaderTextAndButtonTintColor);
            bindingSet.Bind(_header.NavigationBar).For(v => v.DividerBackgroundColor).To(vm => vm.DividerColor);
            // EndBackgroundColor is bound separately from BackgroundColor, so the header can take
            // a second colour from the view model.
            bindingSet.Bind(_header).For(v => v.EndBackgroundColor).To(vm => vm.HeaderEndBackgroundColor);

            bindingSet.Apply();
        }

        public void AddScrollEffectToHeaderContent()
        {
            // Uses _scrollView as the scroll source, and the null-conditional skips the call if
            // the header was never assigned.
            _header?.AddScrollEffectToHeaderContent(_scrollView);
        }

        public void RemoveScrollEffectToHeader()
        {
            _header?.RemoveScrollEffectToHeaderContent();
        }
    }
}
