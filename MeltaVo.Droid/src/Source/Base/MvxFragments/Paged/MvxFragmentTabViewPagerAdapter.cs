/*
 * Adds a tab view inflated from a layout for each page to the fragment pager adapter, so the tab
 * strip can draw custom tabs.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using MeltaVo.Droid;
using MeltaVo.Droid.Source.Widgets;
using ViewPagerTabStripWidget = MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget;

namespace MeltaVo.Droid.Source.Base.MvxFragments.Paged
{
    /// <summary>
    /// MvxFragmentViewPagerAdapter that also provides the custom tab views for the tab strip
    /// (through the ICustomTabProvider interface).
    /// </summary>
    public class MvxFragmentTabViewPagerAdapter : MvxFragmentViewPagerAdapter, ViewPagerTabStripWidget.ICustomTabProvider
    {
        private readonly LayoutInflater mInflater;

        public MvxFragmentTabViewPagerAdapter(LayoutInflater inflater, Context context, FragmentManager fragMgr, IEnumerable<MvxPagedFragmentInfo> fragments)
            : base(context, fragMgr, fragments)
        {
            mInflater = inflater;
        }

        // Implementation of <ICustomTabProvider>
        public View GetCustomTabView(ViewGroup parent, int position)
        {
            // Passing false for attachToRoot inflates the view with the parent's layout params but
            // leaves adding it to the tab strip.
            View v = mInflater.Inflate(Resource.Layout.view_tab_container, parent, false);

            return v;
        }
    }
}
