/*
 * Thin adapter subclass that forwards each of its constructors to the configurable fragmented
 * wizard pager base, adding no behaviour of its own, so the setup wizard uses the base paging
 * logic unchanged.
 */
using Android.Content;
using Android.Runtime;

using AndroidX.Fragment.App;

using MeltaVo.Droid.Source.Base.MvxFragments.Paged;

using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Views.Setup
{
    public class MvxConfigurableSetupFragmentWizardAdapter : MvxConfigurableFragmentedWizardViewPagerAdapter
    {
        /// <summary>
        /// Handle-based constructor that the Xamarin runtime calls when it wraps an existing Java
        /// object.
        /// </summary>
        public MvxConfigurableSetupFragmentWizardAdapter(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MvxConfigurableSetupFragmentWizardAdapter(Context context, FragmentManager fragManager, IEnumerable<MvxPagedFragmentInfo> fragmentDefinitions) : base(context, fragManager, fragmentDefinitions)
        {
        }

        public MvxConfigurableSetupFragmentWizardAdapter(Context context, FragmentManager fragManager, IEnumerable<MvxPagedFragmentInfo> fragmentDefinitions, int initialMaxEnabledPosition) : base(context, fragManager, fragmentDefinitions)
        {
        }
    }
}
