/*
 * Shows the introduction tab and sizes its image to a 3:2 width-to-height ratio once the view has
 * been laid out. OnCreateView arms a one-shot flag and subscribes to the scroll view's global
 * layout events. The handler resizes the image on the first event only, and OnDestroy
 * unsubscribes.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.ListViews.StickyHeaderListView;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Droid.Code.Common.TabBar;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;
using Object = Java.Lang.Object;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.Tabs
{
    [Register("meltavo.droid.code.onboarding.online.adminflow.lbv.tabs.VUDIntroductionFragment")]
    [MvxViewPagerFragmentPresentation(ActivityHostViewModelType = typeof(VUDTabBarViewModel), ViewPagerResourceId = Resource.Id.viewPager)]
    public class VUDIntroductionFragment : BaseTabFragment<VUDIntroductionSubViewModel>
    {
        private View _rootView;
        private ScrollView _scrollView;
        private ImageView _imageView;
        /// <summary>
        /// Set when the view is created and cleared after the first resize, so the handler does its
        /// work once per created view.
        /// </summary>
        private bool _layoutChanged;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.vud_introduction_page, null);
            _scrollView = _rootView.FindViewById<ScrollView>(Resource.Id.VUDIntroductionScrollView);
            _imageView = _rootView.FindViewById<ImageView>(Resource.Id.VUDIntroductionImageView);
            _layoutChanged = true;
            _scrollView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;

            // The view returned here is the root view found above; the scroll view and image
            // handled in this class belong to that root view.
            return _rootView;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (_scrollView != null)
            {
                _scrollView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            }
        }

        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (_layoutChanged)
            {
                // The width is known only after layout, which is why this runs here. For example,
                // a width of 900 px gives a height of 600 px, and the cast cuts off any fraction.
                _imageView.LayoutParameters.Height = (int)(_imageView.Width / 1.5f);
                _imageView.RequestLayout();
                // Cleared because RequestLayout causes another global layout; without this, the
                // handler would resize the image on every pass.
                _layoutChanged = false;
            }
        }
    }
}
