/*
 * Base fragment that hosts a tab ViewPager bound to a BaseTabBarViewModel, with its adapter built
 * on the fragment's Context and ChildFragmentManager. Setup happens in OnViewCreated, and the
 * page-selected handler is removed in OnDestroyView. Pause and resume toggle the menu visibility
 * of the tab at CurrentIndex and log any failure instead of rethrowing. Back presses are forwarded
 * to the current tab when it handles them, and false is returned otherwise.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MileFen.Droid.Source.Common.Tabs;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Fragments;
using System.Collections.Generic;

namespace MeltaVo.Droid.Code.Common.TabBar
{
    public abstract class BaseTabBarFragment<T> : BaseFragment<T>, IBackPressHandlingFragment where T : BaseTabBarViewModel
    {
        private ViewPager _viewPager;

        protected ViewPager ViewPager
        {
            get => _viewPager;
            set
            {
                // Detaches from the previous pager before attaching to the new one, so only the
                // assigned pager updates CurrentIndex.
                if (_viewPager != null)
                {
                    _viewPager.PageSelected -= OnViewPagerPageSelected;
                }

                _viewPager = value;

                if (_viewPager != null)
                {
                    _viewPager.PageSelected += OnViewPagerPageSelected;
                }
            }
        }

        /// <summary>
        /// ViewPager must be assigned by the time this check runs, or no adapter is installed and
        /// no tabs are loaded.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            if (ViewModel == null || _viewPager == null)
            {
                return;
            }

            if (_viewPager.Adapter is not TabBarViewPagerAdapter)
            {
                _viewPager.Adapter = new TabBarViewPagerAdapter(
                    Context,
                    ChildFragmentManager,
                    new List<MvxViewPagerFragmentInfo>());
            }

            // Don't reload if restore
            if (savedInstanceState == null && ViewModel != null)
            {
                // Not awaited, so the view can appear before the tabs are loaded.
                ViewModel.LoadTabsCommand?.ExecuteAsync();
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            if (ViewModel == null)
            {
                return;
            }

            // There is no bounds check here; an out-of-range index or any other exception in this
            // call is caught and logged instead of failing the resume.
            try
            {
                // We need to manually handle visibility on the fragment
                ((_viewPager?.Adapter?.InstantiateItem(_viewPager, ViewModel.CurrentIndex)) as Fragment)?.
                    SetMenuVisibility(true);
            }
            catch (System.Exception ex)
            {
                LogTrace.TaggedTrace(nameof(BaseTabBarFragment<T>), nameof(OnResume), ex);
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            if (ViewModel == null)
            {
                return;
            }

            // Hiding the tab's menu on pause lets the next resume count as a new appearance for
            // BaseTabFragment tabs.
            try
            {
                // We need to manually handle visibility on the fragment
                ((_viewPager?.Adapter?.InstantiateItem(_viewPager, ViewModel.CurrentIndex)) as Fragment)?.
                    SetMenuVisibility(false);
            }
            catch (System.Exception ex)
            {
                LogTrace.TaggedTrace(nameof(BaseTabBarFragment<T>), nameof(OnPause), ex);
            }
        }

        /// <summary>
        /// OnViewCreated does not resubscribe, so a recreated view needs ViewPager assigned again
        /// for page changes to reach CurrentIndex.
        /// </summary>
        public override void OnDestroyView()
        {
            if (_viewPager != null)
            {
                _viewPager.PageSelected -= OnViewPagerPageSelected;
            }

            base.OnDestroyView();
        }

        private void OnViewPagerPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            ViewModel.CurrentIndex = e.Position;
        }

        /// <summary>
        /// Reached only through IBackPressHandlingFragment. It returns false, leaving the back
        /// press to the caller, when there is no adapter, the index is out of range or the current
        /// tab does not implement the interface; e.g. CurrentIndex 2 with 2 pages returns false.
        /// </summary>
        bool IBackPressHandlingFragment.HandleBackPress()
        {
            if (ViewPager.Adapter == null || ViewModel.CurrentIndex < 0 || ViewModel.CurrentIndex >= ViewPager.Adapter.Count)
            {
                return false;
            }

            var currentItem = (ViewPager.Adapter.InstantiateItem(ViewPager, ViewModel.CurrentIndex))
                as IBackPressHandlingFragment;

            return currentItem != null &&
                currentItem.HandleBackPress();
        }
    }
}
