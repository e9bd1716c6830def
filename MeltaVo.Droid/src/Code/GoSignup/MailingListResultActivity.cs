/*
 * Shows the mailing list result layout with a header that reacts to scrolling. OnCreate finds the
 * header, content container and scroll view, pads the content below the transparent status bar,
 * and binds the header's back button and colours to MailingListResultViewModel. The scroll effect
 * links the header to the scroll view. It is attached in OnResume and detached in OnPause, so each
 * visible period adds it once and removes it once.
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
    [Activity(Label = "MailingListResultActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class MailingListResultActivity : BaseActivity<MailingListResultViewModel>
    {
        private Header _header;
        private MileFen.Droid.Source.Molecules.Containers.Container _containerContent;
        private ScrollView _scrollView;

        //Screen lifecycle
        protected override void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.meltavo_mailinglist_result);

            _header = FindViewById<Header>(Resource.Id.mailing_list_result_header)!;

            _containerContent = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.mailing_list_result_container_content)!;

            _scrollView = FindViewById<ScrollView>(Resource.Id.mailing_list_result_scrollview)!;

            SetStyling();
            SetDataBinding();
        }

        //Screen lifecycle
        protected override void OnResume()
        {
            // The effect is attached before base.OnResume runs, mirroring OnPause, which detaches
            // it before base.OnPause.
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
            var bindingSet = this.CreateBindingSet<MailingListResultActivity, MailingListResultViewModel>();

            bindingSet.Bind(_header).For(p => p.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            bindingSet.Bind(_header).For(p => p.LeftImageButtonCommand).To(vm => vm.BackCommand);

            // Besides the plain background, the header gets a separate end background colour, and
            // the bar gets text, button tint and divider colours, all taken from the view model.
            bindingSet.Bind(_header).For(p => p.BackgroundColor).To(vm => vm.HeaderBackGrounColor);
            bindingSet.Bind(_header.NavigationBar).For(v => v.TextAndButtonTintColor).To(vm => vm.HeaderTextAndButtonTintColor);
            bindingSet.Bind(_header.NavigationBar).For(v => v.DividerBackgroundColor).To(vm => vm.DividerColor);
            bindingSet.Bind(_header).For(v => v.EndBackgroundColor).To(vm => vm.HeaderEndBackgroundColor);

            // The bindings stay inert until Apply runs.
            bindingSet.Apply();
        }

        public void AddScrollEffectToHeaderContent()
        {
            // The null-conditional call makes this do nothing if OnCreate has not yet assigned the
            // header.
            _header?.AddScrollEffectToHeaderContent(_scrollView);
        }

        public void RemoveScrollEffectToHeader()
        {
            // OnPause calls this to undo the effect added on resume, and it does nothing while the
            // header is null.
            _header?.RemoveScrollEffectToHeaderContent();
        }
    }
}
