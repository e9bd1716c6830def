/*
 * Shows a binding-inflated layout as one tab page of the document verification tab bar, with no
 * behaviour beyond inflating it.
 */
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs
{
    [Register ("meltavo.droid.code.onboarding.online.idflow.documentverification.tabs.DocumentVerificationBacksideExplanationFragment"), MvxViewPagerFragmentPresentation (ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof (DocumentVerificationTabBarViewModel))]
    public class DocumentVerificationBacksideExplanationFragment : BaseTabFragment<DocumentVerificationBacksideExplanationViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Sets the binding context before BindingInflate so the layout's bindings reach the
            // view model. The base call's view is discarded and the layout is inflated without a
            // parent.
            this.EnsureBindingContextIsSet();

            return this.BindingInflate(Resource.Layout.fragment_document_verification_backside_explanation, null);
        }
    }
}
