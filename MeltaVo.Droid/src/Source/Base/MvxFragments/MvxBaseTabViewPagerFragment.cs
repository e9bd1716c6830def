/*
 * Base for fragments that host a tab strip over a ViewPager of child fragments. Subclasses supply
 * the pager, the strip and the page list through abstract methods that OnCreateView calls before
 * it builds the adapter and binds the strip to the pager. Page changes, and tab switches made in
 * code, copy the shown child fragment's view model into the view model's CurrentTab. A requested
 * initial tab is held back until the fragment is resumed and the pager exists. Back presses are
 * forwarded to the shown page.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using MvvmCross.Presenters.Attributes;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget;

namespace MeltaVo.Droid.Source.Base.MvxFragments
{
    /// <summary>
    /// The view model must be a BaseWizardPresentingSubViewModel, because UpdateViewModelPosition
    /// writes its CurrentTab.
    /// </summary>
    public abstract class MvxBaseTabViewPagerFragment<T> : MvxBaseFragment<T>, IBackPressHandlingFragment
    where T : BaseWizardPresentingSubViewModel
    {
        /// <summary>
        /// Holds an initial-tab request until it can be applied; _shouldLoadInitialTab is true
        /// while a request is pending.
        /// </summary>
        int _initialTab;
        bool _shouldLoadInitialTab;
        protected ManagableViewPager ViewPager { get; private set; }
        protected MvxFragmentTabViewPagerAdapter ViewPagerFragmentAdapter { get; private set; }
        protected List<MvxPagedFragmentInfo> PagedFragments { get; private set; }
        protected ViewPagerTabStripWidgetView TabStrip { get; private set; }

        public override MvxBasePresentationAttribute PresentationAttribute()
        {
            // If the base attribute is not an MvxFragmentPresentationAttribute, the cast yields
            // null and null is returned.
            var presentationAttribute = base.PresentationAttribute() as MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentationAttribute;

            if (presentationAttribute != null)
            {
                presentationAttribute.IsCacheableFragment = true;
            }
            return presentationAttribute;
        }

        public override void OnResume()
        {
            base.OnResume();

            // In some upgrade/resume cases the ViewPager can be null while SetInitialTab is called.
            if (_shouldLoadInitialTab)
            {
                // A pending request is applied here. Because _shouldLoadInitialTab is true,
                // SetInitialTab switches at once if the pager exists.
                SetInitialTab(_initialTab);
            }

            // The handler is added in OnResume and removed in OnPause, so a paused fragment
            // ignores page changes and the handler is never attached twice.
            if (TabStrip != null)
                TabStrip.OnPageChanged += OnPageChanged;
        }


        public override void OnPause()
        {
            base.OnPause();

            if (TabStrip != null)
                TabStrip.OnPageChanged -= OnPageChanged;
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Note - because we are inflating a non-Mvx View inside an Mvx Fragment, we need to call the Mvx Fragment class to setup context.
            base.OnCreateView(inflater, container, savedInstanceState);

            // The abstract getters are called in this order, and none of them may return null,
            // because the adapter, the pager and the strip are wired up right after.
            ViewPager = GetViewPager();
            TabStrip = GetTabStrip();
            PagedFragments = GetViewPagerFragments();


            ViewPagerFragmentAdapter = new MvxFragmentTabViewPagerAdapter(inflater, Context, ChildFragmentManager, PagedFragments);
            ViewPager.Adapter = ViewPagerFragmentAdapter;

            // The strip is bound after the adapter is set on the pager, so it can read the pages
            // from the adapter.
            TabStrip.SetViewPager(ViewPager);

            return RootView;
        }


        public override AndroidX.Fragment.App.Fragment GetCurrentlyShownFragment()
        {
            // Returns null until OnCreateView has created the pager.
            return ViewPager != null ? ViewPagerFragmentAdapter?.GetItem(ViewPager.CurrentItem) : null;
        }


        /// <summary>
        /// While the fragment is resumed the tab is switched at once; before that, the index is stored
        /// and applied by the next call or the next OnResume, so OnInitialTabSelected fires once.
        /// </summary>
        protected void SetInitialTab(int index)
        {
            _initialTab = index;

            // Example: SetInitialTab(2) before resume stores 2 and marks it pending. OnResume then
            // calls SetInitialTab(2), which switches to tab 2, calls OnInitialTabSelected(2) and
            // clears the pending flag.
            if (ViewPager != null && (_shouldLoadInitialTab || IsResumed))
            {
                SwitchToTab(_initialTab);
                OnInitialTabSelected(_initialTab);
                _shouldLoadInitialTab = false;
            }
            else
            {
                _shouldLoadInitialTab = true;
            }

        }


        protected void SwitchToTab(int index)
        {
            // The pager is only moved when the index differs, but the view model's CurrentTab is
            // refreshed in both cases.
            if (ViewPager.CurrentItem != index)
            {
                ViewPager.SetCurrentItem(index, true);
            }

            UpdateViewModelPosition();
        }

        void OnPageChanged(object sender, PageChangedEventArgs e)
        {
            UpdateViewModelPosition();
            OnPageSwitched(e.NewPosition);
        }


        void UpdateViewModelPosition()
        {
            var currentFragment = GetCurrentlyShownFragment();
            // Only MvxFragment pages update CurrentTab; any other page leaves the previous value
            // in place.
            if (currentFragment is MvvmCross.Platforms.Android.Views.Fragments.MvxFragment mvxFragment)
            {
                ViewModel.CurrentTab = mvxFragment.ViewModel as BaseSubViewModel;
            }
        }

        public bool HandleBackPress()
        {
            var backPresser = GetCurrentlyShownFragment() as IBackPressHandlingFragment;
            // Returns false when the shown page does not handle back presses, so the caller can
            // handle the press itself.
            return backPresser != null ? backPresser.HandleBackPress() : false;
        }

        protected abstract List<MvxPagedFragmentInfo> GetViewPagerFragments();

        protected abstract ManagableViewPager GetViewPager();

        protected abstract ViewPagerTabStripWidgetView GetTabStrip();

        /// <summary>
        /// Hook called once when a deferred or immediate initial tab is applied.
        /// </summary>
        protected virtual void OnInitialTabSelected(int index)
        {
        }

        /// <summary>
        /// Hook called after each page change reported by the tab strip, once CurrentTab has been
        /// updated.
        /// </summary>
        protected virtual void OnPageSwitched(int newPosition)
        {
        }
    }
}
