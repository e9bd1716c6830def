/*
 * Hosts the nearby-check page of the document verification tab pager. It sets the binding context
 * and returns the inflated, bound layout, so all content comes from bindings to
 * DocumentVerificationNearbyCheckViewModel.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs
{
	[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(DocumentVerificationTabBarViewModel))]
	[Register(nameof(DocumentVerificationNearbyCheckFragment))]
	public class DocumentVerificationNearbyCheckFragment : BaseTabFragment<DocumentVerificationNearbyCheckViewModel>
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// Must run before BindingInflate so that the layout's bindings resolve against the
			// view model.
			this.EnsureBindingContextIsSet();

			return this.BindingInflate(Resource.Layout.DocumentVerificationNearbyCheckFragment, null);
		}
	}
}
