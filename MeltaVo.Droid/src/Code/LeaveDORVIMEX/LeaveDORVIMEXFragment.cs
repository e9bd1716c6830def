/*
 * A fragment shown in the main view model's nested content area and added to the back stack. It
 * inflates its layout with bindings and ties a blocking loader to the view model's LoaderTask, so
 * the loader is active while that task has not completed.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.LeaveDORVIMEX;
using MeltaVo.Core.Code.Main;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.LeaveDORVIMEX;

[Register("meltavo.droid.code.leavebmc")]
[MvxFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel),
    FragmentContentId = Resource.Id.FragmentContentNested, AddToBackStack = true,
    PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]
public class LeaveDORVIMEXFragment : BaseFragment<LeaveDORVIMEXViewModel>
{
    public override View OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        // The binding context must exist before BindingInflate and CreateBindingSet use it.
        this.EnsureBindingContextIsSet();
        var view = this.BindingInflate(Resource.Layout.Fragment_LeaveDORVIMEX, container, false);
        SetDataBinding();
        return view;
    }

    private void SetDataBinding()
    {
        var set = this.CreateBindingSet<LeaveDORVIMEXFragment, LeaveDORVIMEXViewModel>();

        // The loader is built on the hosting activity, so the view must be attached to an activity
        // when this runs.
        var loader = new BlockingLoader(Activity!);
        set
            .Bind(loader)
            .For(p => p.Active)
            .To(vm => vm.LoaderTask.IsNotCompleted);

        set.Apply();
    }
}
