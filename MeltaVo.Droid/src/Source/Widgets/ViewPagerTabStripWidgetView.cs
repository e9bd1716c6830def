/*
 * Keeps a row of tabs, one per page of a ViewPager, inside a horizontal scroll view. SetViewPager
 * moves the pager handlers and the adapter observer from the previous pager to the new one, then
 * builds the tabs. NotifyDataSetChanged rebuilds the tabs from the adapter. Each tab is the
 * adapter's custom view when it gives one, otherwise a centred TextView, and the page title is
 * written into it. The current position comes from page-selected events and the saved instance
 * state, and it decides which tab is selected; scroll events are only passed on.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget;

namespace MeltaVo.Droid.Source.Widgets
{
    /// <summary>
    /// Row of tabs for a view pager: one tab per page (the adapter's custom tab view, else the
    /// page title), a tab click selects its page and the tab of the current page is selected.
    /// Page changes of the pager are passed on as events.
    /// </summary>
    public class ViewPagerTabStripWidgetView : HorizontalScrollView
    {
        /// <summary>
        /// The scroll view's single direct child; it holds the tabs in adapter order.
        /// </summary>
        private LinearLayout _tabsContainer;
        private ViewPager _viewPager;
        /// <summary>
        /// One observer is created and reused across pagers; IsAttached tracks whether it is
        /// registered on an adapter.
        /// </summary>
        private ViewPagerAdapterObserver _adapterObserver;
        /// <summary>
        /// Index of the selected tab; it is also saved to and restored from the instance state.
        /// </summary>
        private int _currentPosition;

        public event EventHandler<PageChangedEventArgs> OnPageChanged;
        public event EventHandler<PagerScrolledEventArgs> OnPagerScrolled;
        public event EventHandler<PagerScrollStateChangedEventArgs> OnPagerScrollStateChanged;

        public ViewPagerTabStripWidgetView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ViewPagerTabStripWidgetView(Context context) : this(context, null) { }

        public ViewPagerTabStripWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public ViewPagerTabStripWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            _tabsContainer = new LinearLayout(context) { Orientation = Android.Widget.Orientation.Horizontal };
            AddView(_tabsContainer, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public void SetViewPager(ViewPager viewPager)
        {
            // Handlers and the observer are removed from the previous pager first, so its events
            // stop reaching this strip.
            if (_viewPager != null)
            {
                _viewPager.PageSelected -= OnViewPagerPageSelected;
                _viewPager.PageScrolled -= OnViewPagerPageScrolled;
                _viewPager.PageScrollStateChanged -= OnViewPagerPageScrollStateChanged;
                if (_adapterObserver != null && _adapterObserver.IsAttached)
                {
                    _viewPager.Adapter?.UnregisterDataSetObserver(_adapterObserver);
                    _adapterObserver.IsAttached = false;
                }
            }
            _viewPager = viewPager;
            // Passing null only detaches from the previous pager.
            if (_viewPager == null) return;
            _viewPager.PageSelected += OnViewPagerPageSelected;
            _viewPager.PageScrolled += OnViewPagerPageScrolled;
            _viewPager.PageScrollStateChanged += OnViewPagerPageScrollStateChanged;
            // Without an adapter no observer is registered, and NotifyDataSetChanged below builds
            // no tabs.
            if (_viewPager.Adapter != null)
            {
                _adapterObserver ??= new ViewPagerAdapterObserver(this);
                _viewPager.Adapter.RegisterDataSetObserver(_adapterObserver);
                _adapterObserver.IsAttached = true;
            }
            // Taken from the pager so the right tab is selected as soon as the tabs are built.
            _currentPosition = _viewPager.CurrentItem;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Builds the tabs again from the pager's adapter.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            // All tabs are removed first, so a rebuild never adds them twice.
            _tabsContainer.RemoveAllViews();
            var adapter = _viewPager?.Adapter;
            if (adapter == null) return;
            for (int i = 0; i < adapter.Count; i++)
            {
                // Copied on each iteration so every click handler keeps its own page index.
                var position = i;
                var tab = (adapter as ICustomTabProvider)?.GetCustomTabView(_tabsContainer, position);
                var title = adapter.GetPageTitle(position);
                if (tab == null)
                {
                    tab = new TextView(Context) { Gravity = GravityFlags.Center };
                }
                // The title goes into the tab itself when it is a TextView, otherwise into the
                // first TextView found depth-first inside it. A custom tab with no TextView, or a
                // null title, keeps its own content.
                var titleView = tab as TextView ?? FindTextView(tab);
                if (titleView != null && title != null)
                {
                    titleView.Text = title;
                }
                // A click animates the pager to the tab's page; the selection then follows through
                // the PageSelected handler.
                tab.Click += (sender, e) => _viewPager.SetCurrentItem(position, true);
                // Width 0 with weight 1 gives every tab an equal share of the container's width.
                _tabsContainer.AddView(tab, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1f));
            }
            UpdateSelectedTab();
        }

        private static TextView FindTextView(View view)
        {
            if (view is TextView textView) return textView;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    var found = FindTextView(group.GetChildAt(i));
                    if (found != null) return found;
                }
            }
            return null;
        }

        private void UpdateSelectedTab()
        {
            for (int i = 0; i < _tabsContainer.ChildCount; i++)
            {
                // One tab is selected when the position is in range; a position past the last tab
                // leaves none selected.
                _tabsContainer.GetChildAt(i).Selected = i == _currentPosition;
            }
        }

        private void OnViewPagerPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            _currentPosition = e.Position;
            UpdateSelectedTab();
            OnPageChanged?.Invoke(this, new PageChangedEventArgs(e.Position));
        }

        private void OnViewPagerPageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
        {
            OnPagerScrolled?.Invoke(this, new PagerScrolledEventArgs(e.Position, e.PositionOffset, e.PositionOffsetPixels));
        }

        private void OnViewPagerPageScrollStateChanged(object sender, ViewPager.PageScrollStateChangedEventArgs e)
        {
            OnPagerScrollStateChanged?.Invoke(this, new PagerScrollStateChangedEventArgs(e.State));
        }

        protected override IParcelable OnSaveInstanceState()
        {
            // For example, with the third page current, CurrentPosition 2 is saved, and after a
            // restore the third tab is selected again.
            return new ViewPagerTabStripInstanceState(base.OnSaveInstanceState()) { CurrentPosition = _currentPosition };
        }

        protected override void OnRestoreInstanceState(IParcelable state)
        {
            // A state of another type goes to the base class unchanged, and the current position
            // stays as it is.
            if (state is ViewPagerTabStripInstanceState savedState)
            {
                base.OnRestoreInstanceState(savedState.SuperState);
                _currentPosition = savedState.CurrentPosition;
                UpdateSelectedTab();
            }
            else
            {
                base.OnRestoreInstanceState(state);
            }
        }
    }
}
