/*
 * Base activity for screens whose tabs live in a ViewPager bound to a BaseTabBarViewModel.
 * Subclasses assign ViewPager, and its setter moves the page-selected handler so that swiping
 * keeps the view model's CurrentIndex current. After creation the pager gets a
 * TabBarViewPagerAdapter if it lacks one, and tabs are loaded only on a fresh start. Pause and
 * resume toggle the menu visibility of the fragment at CurrentIndex, which lets BaseTabFragment
 * notice each time its tab appears.
 */
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MileFen.Droid.Source.Common.Tabs;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;

namespace MeltaVo.Droid.Code.Common.TabBar
{
    public abstract class BaseTabBarActivity<T> : BaseActivity<T> where T : BaseTabBarViewModel
    {
        /// <summary>
        /// Change only through ViewPager so that the event subscription follows the instance.
        /// </summary>
        private ViewPager _viewPager;

        protected ViewPager ViewPager
        {
            get => _viewPager;
            // Unhooks the old pager before swapping, so a replaced pager cannot keep writing
            // CurrentIndex; reassigning the same pager leaves exactly one handler.
            set
            {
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
        /// ViewPager must be assigned before this runs, e.g. in OnCreate; otherwise no adapter is
        /// installed and no tabs are loaded.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            if (_viewPager == null)
            {
                return;
            }

            // An adapter a subclass already set is kept only if it is a TabBarViewPagerAdapter;
            // anything else is replaced by one starting with no fragments.
            if (_viewPager.Adapter is not TabBarViewPagerAdapter)
            {
                _viewPager.Adapter = new TabBarViewPagerAdapter(
                    this,
                    SupportFragmentManager,
                    new List<MvxViewPagerFragmentInfo>());
            }

            if (ViewModel is not BaseTabBarViewModel viewModel)
            {
                LogTrace.TaggedTrace(GetType().Name, "OnPostCreate - ViewModel  is of incorrect type");
                return;
            }

            // Don't reload if restore
            if (savedInstanceState == null)
            {
                // ExecuteAsync is not awaited, so OnPostCreate returns before the tabs finish
                // loading.
                ViewModel.LoadTabsCommand?.ExecuteAsync();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Before tabs exist there is no fragment whose menu could be shown.
            if (ViewModel == null || ViewModel.Tabs == null)
            {
                return;
            }

            // We need to manually handle visibility on the fragment
            GetCurrentItem()?.SetMenuVisibility(true);
        }

        private Fragment GetCurrentItem()
        {
            try
            {
                var currentIndex = ViewModel.CurrentIndex;
                // CurrentIndex 3 with 3 pages is rejected here. With no pager or adapter the
                // comparison against a null int? is false, and the null-conditional chain below
                // returns null.
                if (currentIndex > _viewPager?.Adapter?.Count - 1)
                {
                    LogTrace.TaggedTrace(GetType().Name, $"OnPause () - CurrentIndex ({ViewModel.CurrentIndex}) is higher than _viewPager.Adapter.Count ({_viewPager?.Adapter?.Count})");
                    return null;
                }

                return _viewPager?.Adapter?.InstantiateItem(_viewPager, ViewModel.CurrentIndex) as Fragment;
            }
            catch (ArgumentOutOfRangeException err)
            {
                // Only ArgumentOutOfRangeException is caught here; any other exception reaches
                // OnPause or OnResume.
                LogTrace.TaggedTrace(GetType().Name, "GetCurrentItem () - exception when instantiate item", err);
                return null;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            if (ViewModel == null)
            {
                return;
            }

            // Hiding the current tab's menu means its next SetMenuVisibility(true) on resume
            // counts as a new appearance for BaseTabFragment tabs.
            var currentItem = GetCurrentItem();
            if (currentItem != null)
            {
                currentItem.SetMenuVisibility(false);
                return;
            }

            LogTrace.TaggedTrace(GetType().Name, "OnPause () - CurrentItem is null");
        }

        /// <summary>
        /// Unsubscribes before base teardown so the pager no longer holds a handler pointing at
        /// this activity.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_viewPager != null)
            {
                _viewPager.PageSelected -= OnViewPagerPageSelected;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Keeps CurrentIndex equal to the selected page, which GetCurrentItem relies on.
        /// </summary>
        private void OnViewPagerPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            ViewModel.CurrentIndex = e.Position;
        }
    }
}
