/*
 * Hosts the introduction page of the document verification flow in the tab pager. It prepares the
 * binding context and returns a view inflated from the DocumentVerificationIntroductionFragment
 * layout, bound to DocumentVerificationIntroductionViewModel.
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
	[Register(nameof(DocumentVerificationIntroductionFragment))]
	public class DocumentVerificationIntroductionFragment : BaseTabFragment<DocumentVerificationIntroductionViewModel>
	{
		private View _rootView;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// The binding context is set up first, because BindingInflate needs it to connect the
			// layout's bindings to the view model.
			this.EnsureBindingContextIsSet();

			_rootView = this.BindingInflate(Resource.Layout.DocumentVerificationIntroductionFragment, null);

			return this.BindingInflate(Resource.Layout.DocumentVerificationIntroductionFragment, null);
		}
	}
}
