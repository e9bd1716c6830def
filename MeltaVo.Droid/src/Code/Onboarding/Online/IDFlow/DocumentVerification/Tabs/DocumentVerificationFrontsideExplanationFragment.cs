/*
 * Hosts the explanation page shown before the front-side photo in the document verification tab
 * pager. The view has no code-side logic; everything comes from the layout's bindings to
 * DocumentVerificationFrontsideExplanationViewModel.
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
	[Register(nameof(DocumentVerificationFrontsideExplanationFragment))]
	public class DocumentVerificationFrontsideExplanationFragment : BaseTabFragment<DocumentVerificationFrontsideExplanationViewModel>
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// The binding context has to exist before BindingInflate can connect the layout's
			// bindings to the view model.
			this.EnsureBindingContextIsSet();

			return this.BindingInflate(Resource.Layout.DocumentVerificationFrontsideExplanationFragment, null);
		}
	}
}
