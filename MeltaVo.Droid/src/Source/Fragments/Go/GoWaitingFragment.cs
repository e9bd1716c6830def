/*
 * Fragment that MvvmCross presents inside the MainViewModel host's content_frame container, adding
 * it to the back stack because of the attribute's third argument. Its only work is inflating the
 * waiting layout through MvvmCross binding, so the layout's bindings resolve against the
 * fragment's GoWaitingSubViewModel.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core.SubViewModels.GoJob.GoJobSubViewModels;
using MeltaVo.Core.Code.Main;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Source.Fragments.Go
{
    /// <summary>
    /// GoWaitingFragment
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("GoWaitingFragment")]
    public class GoWaitingFragment : BaseFragment<GoWaitingSubViewModel>
    {
        /// <summary>
        /// OnCreateView
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="savedInstanceState"></param>
        /// <returns></returns>
        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            // The base result is discarded; the call runs BaseFragment's setup before the bound
            // layout is inflated and returned.
            base.OnCreateView( inflater, container, savedInstanceState );

            // BindingInflate applies the layout's binding declarations, and a null parent inflates
            // the view detached so the framework attaches it to the container.
            return this.BindingInflate( Resource.Layout.FragmentGoWaitingView, null );
        }
    }
}
