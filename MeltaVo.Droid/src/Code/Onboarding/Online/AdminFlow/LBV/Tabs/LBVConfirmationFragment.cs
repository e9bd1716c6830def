/*
 * Shows the confirmation tab of the LBV tab bar from lbv_confirmation_page, whose bindings live in
 * the layout, and adds one binding in code. LoaderTaskNotCompleted follows
 * LoaderTask.IsNotCompleted, so while the view model's task runs, the setter asks the host's
 * blocking loader to show, and it requests it with false once the task completes.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.LBV.Tabs;

/// <summary>
/// Last page of the LBV tab bar: the chosen options and start date, the document's preview, and
/// yes (submit the step, under the tab bar's loader) or no (back to the apply question).
/// </summary>
[Register("meltavo.droid.code.onboarding.online.adminflow.lbv.tabs.LBVConfirmationFragment")]
[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(LBVTabBarViewModel))]
public class LBVConfirmationFragment : BaseTabFragment<LBVConfirmationSubViewModel>
{
    private bool _loaderTaskNotCompleted;

    public bool LoaderTaskNotCompleted
    {
        get => _loaderTaskNotCompleted;
        set
        {
            // The flag is stored first, and the request then uses the key
            // LBVConfirmationLoaderTask. When the fragment isn't in an LBVTabBarActivity, or that
            // activity has no presenter, the ?. chain drops the request and nothing is shown.
            _loaderTaskNotCompleted = value;
            (Activity as LBVTabBarActivity)?.BlockingLoaderPresenter?.Request(value, "LBVConfirmationLoaderTask");
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        this.EnsureBindingContextIsSet();

        var rootView = this.BindingInflate(Resource.Layout.lbv_confirmation_page, null);

        var set = this.CreateBindingSet<LBVConfirmationFragment, LBVConfirmationSubViewModel>();
        set.Bind(this).For(v => v.LoaderTaskNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);
        set.Apply();

        return rootView;
    }
}
