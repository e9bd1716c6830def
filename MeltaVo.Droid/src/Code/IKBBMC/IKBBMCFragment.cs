/*
 * Shows a fragment inside the main view model's content frame. While the view model's LoaderTask
 * is still running, the fragment shows a blocking loader bound to the host activity. It inflates
 * its layout with binding and then applies a single binding set.
 */
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Main;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Core.Code.IKBBMC;
using MileFen.Droid.Source.Molecules.Loaders;
using MvvmCross.Platforms.Android.Presenters.Attributes;
namespace MeltaVo.Droid.Code.IKBBMC
{
    /// <summary>
    /// Hosted in content_frame under MainViewModel; the true argument adds each presentation to the
    /// back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Android.Runtime.Register("meltavo.droid.code.ikbbmc")]
    public class IKBBMCFragment : BaseFragment<IKBBMCViewModel>
    {
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context must exist before BindingInflate, or the inflated views would
            // get no bindings.
            this.EnsureBindingContextIsSet();

            var rootView = this.BindingInflate(Resource.Layout.ActIKBBMC, null);

            SetDataBinding();

            return rootView;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<IKBBMCFragment, IKBBMCViewModel>();
            // The loader is created for the host activity rather than being part of the inflated
            // layout.
            BlockingLoader blockingLoader = new BlockingLoader(Activity);

            // Active follows IsNotCompleted, so the loader stays on until the task finishes.
            bindingSet.Bind(blockingLoader).For(p => p.Active).To(vm => vm.LoaderTask.IsNotCompleted);
            bindingSet.Apply();
        }
    }
}
