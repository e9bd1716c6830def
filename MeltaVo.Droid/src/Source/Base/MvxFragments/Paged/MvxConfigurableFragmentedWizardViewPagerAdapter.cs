/*
 * Pager adapter for wizards that exposes only the first MaxEnabledPosition pages. Count returns
 * that value instead of the number of definitions, so raising it unlocks further pages. Each
 * change calls NotifyDataSetChanged so the pager picks up the new page count.
 */
using System.Collections.Generic;
using System;
using Android.Runtime;
using Android.Content;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Presenters.Attributes;
using MvvmCross.Base;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Binding.Extensions;
using System.Linq;
using MeltaVo.Droid;

namespace MeltaVo.Droid.Source.Base.MvxFragments.Paged
{
    public class MvxConfigurableFragmentedWizardViewPagerAdapter : MvxFragmentViewPagerAdapter
    {
        /// <summary>
        /// Starts at 1, so only the first page is reachable until a larger value is set.
        /// </summary>
        private int mMaxEnabled = 1;

        public MvxConfigurableFragmentedWizardViewPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public MvxConfigurableFragmentedWizardViewPagerAdapter(Context context, FragmentManager fragManager, IEnumerable<MvxPagedFragmentInfo> fragmentDefinitions)
            : base(context, fragManager, fragmentDefinitions)
        {
        }

        public MvxConfigurableFragmentedWizardViewPagerAdapter(Context context, FragmentManager fragManager, IEnumerable<MvxPagedFragmentInfo> fragmentDefinitions, int initialMaxEnabledPosition)
            : base(context, fragManager, fragmentDefinitions)
        {
            // Setup initial value for maximum enabled position
            if (initialMaxEnabledPosition <= fragmentDefinitions.Count())
            {
                // A value above the number of definitions is ignored: with 5 definitions, 7 leaves
                // the limit at 1, while 5 exposes all pages.
                MaxEnabledPosition = initialMaxEnabledPosition;
            }
        }

        public override int Count
        {
            get { return MaxEnabledPosition; }
        }

        public int MaxEnabledPosition
        {
            get
            {
                return mMaxEnabled;
            }
            set
            {
                mMaxEnabled = value;
                // Notifies the pager on every set, even when the value is unchanged.
                NotifyDataSetChanged();
            }
        }
    }
}
