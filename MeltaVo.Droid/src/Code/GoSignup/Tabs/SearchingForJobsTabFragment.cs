/*
 * Shows the job-search step of the signup tab pager as a bound layout that holds a radio group.
 * Each time this tab's visibility changes, and once after the view is inflated, it adds its root
 * view to the host activity's header scroll effect if the tab is visible.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.GoSignup.Tabs;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.GoSignup.TabBar;
using MileFen.Droid.Source.Molecules.RadioGroups;

namespace MeltaVo.Droid.Code.GoSignup.Tabs
{
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.goSignupTabBarActivityLockableviewPager, ActivityHostViewModelType = typeof(GoSignupTabBarViewModel))]
    public class SearchingForJobsTabFragment : BaseTabFragment<SearchingForJobsTabViewModel>
    {
        #region - Variables -

        View _rootView;

        // Views
        RadioGroup _radioGroup;

        #endregion

        #region - Lifecycle -

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context must be set before BindingInflate runs.
            this.EnsureBindingContextIsSet();

            // Inflate root view
            _rootView = this.BindingInflate(Resource.Layout.fragment_tab_searching_for_jobs, null);
            _radioGroup = _rootView.FindViewById<RadioGroup>(Resource.Id.radioGroup);

            // Set scroll
            SetScroll();

            return _rootView;
        }

        /// <summary>
        /// The pager calls this when the current tab changes, so the scroll effect is applied again
        /// for the newly visible tab.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            // Set scroll
            SetScroll();
        }

        #endregion

        #region - Private Helper Functions -

        /// <summary>
        /// Sets the scroll
        /// </summary>
        void SetScroll()
        {
            // The scroll effect is added only when the tab is visible, the view exists and the
            // host is the signup tab bar activity.
            if (IsMenuVisible == false)
                return;

            if (_rootView == null)
                return;

            if (Activity is not GoSignupTabBarActivity tabBarActivity)
                return;

            tabBarActivity.AddScrollEffectToHeaderContent(_rootView);
        }

        #endregion
    }
}
