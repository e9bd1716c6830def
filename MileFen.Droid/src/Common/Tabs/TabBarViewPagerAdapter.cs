using System.Collections.Generic;
using Android.Content;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Views.ViewPager;

namespace MileFen.Droid.Source.Common.Tabs
{
    /// <summary>
    /// The pager adapter of a tab bar screen: one fragment per tab, filled by the presenter as
    /// the view-pager fragments are shown.
    /// </summary>
    public class TabBarViewPagerAdapter : MvxCachingFragmentStatePagerAdapter
    {
        public TabBarViewPagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo)
            : base(context, fragmentManager, fragmentsInfo)
        {
        }
    }
}
