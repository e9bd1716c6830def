/*
 * Runs the privacy-statement page of the sign-up pager. It has no bindings or listeners of its
 * own. At creation, and on every visibility change, it registers its root view with the host
 * activity's header scroll effect, but only while it is the visible page.
 */
using Android.OS;
using Android.Views;
using AndroidX.Core.Widget;
using Google.Android.Material.FloatingActionButton;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.GoSignup.Tabs;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.GoSignup.TabBar;

namespace MeltaVo.Droid.Code.GoSignup.Tabs
{
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.goSignupTabBarActivityLockableviewPager, ActivityHostViewModelType = typeof(GoSignupTabBarViewModel))]
    public class PrivacyStatementTabFragment : BaseTabFragment<PrivacyStatementTabViewModel>
    {
        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.view_privacy_statement, null);

            SetDataBinding();
            SetScroll();

            return _rootView;
        }

        /// <summary>
        /// Empty, so any bindings on this page come only from the layout inflated by
        /// BindingInflate.
        /// </summary>
        private void SetDataBinding()
        {
        }

        /// <summary>
        /// Runs as the pager makes this page current or not, so the header scroll effect follows
        /// the visible page.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            SetScroll();
        }

        private void SetScroll()
        {
            // Skips calls made before the view exists or while the page is not visible.
            if (!IsMenuVisible || _rootView == null)
            {
                return;
            }

            if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
            {
                goSignupTabBarActivity.AddScrollEffectToHeaderContent(_rootView);
            }
        }
    }
}
