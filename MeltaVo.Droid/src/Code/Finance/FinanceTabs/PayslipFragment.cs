/*
 * Shows the payslips tab of the finance view pager as a pull-to-refresh list with an empty
 * placeholder, and a blocking loader while a download or the share action is in progress.
 * OnCreateView inflates the layout, builds the adapter with the view model's download and share
 * commands, creates the loader presenter, configures the list, then applies bindings. Because the
 * presenter exists before Apply, the first values bound into DownloadTaskNotCompleted and
 * MoreTaskNotCompleted are forwarded to it. Each flag passes its own key with the state, and the
 * adapter is detached from the list on view and fragment destruction.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Views.ViewPager;

using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Finance.FinanceTabBar;
using Binding = MvvmCross.Binding.BindingContext;
using AndroidX.RecyclerView.Widget;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Droid.Code.Finance.FinanceTabs.Payslips;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace MeltaVo.Droid.Code.Finance.FinanceTabs;

[Register("meltavo.droid.code.finance.financetabs.payslips.PayslipFragment")]
[MvxViewPagerFragmentPresentation(Resource.Id.finances_view_pager,
    typeof(FinanceTabFragment))]
public class PayslipFragment : BaseTabFragment<PayslipsSubViewModel>
{
    private View? _rootView;
    private EmptyView _emptyView;
    private ListView _listView;
    private ListViewRefreshLayout _refreshLayout;

    private PayslipsAdapter _adapter;
    
    /// <summary>
    /// Stays null until OnCreateView; flag changes before then are stored without any Request call.
    /// </summary>
    private IBlockingLoaderPresenter? _blockingLoaderPresenter;
    
    private bool _downloadTaskNotCompleted;
    private bool _moreTaskNotCompleted;

    /// <summary>
    /// Bound to DownloadTask.IsNotCompleted, so the loader request follows the download task's
    /// state.
    /// </summary>
    public bool DownloadTaskNotCompleted
    {
        get => _downloadTaskNotCompleted;
        set
        {
            _downloadTaskNotCompleted = value;
            _blockingLoaderPresenter?.Request(_downloadTaskNotCompleted,"DownloadTaskNotCompleted");
        }
    }
    
    /// <summary>
    /// Bound to the view model's IsShareLoading, although the property and its key use the name
    /// More.
    /// </summary>
    public bool MoreTaskNotCompleted
    {
        get => _moreTaskNotCompleted;
        set
        {
            _moreTaskNotCompleted = value;
            // The key differs from the download key, so the two requests reach the presenter under
            // separate names.
            _blockingLoaderPresenter?.Request(_moreTaskNotCompleted,"MoreTaskNotCompleted");
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = base.OnCreateView(inflater, container, savedInstanceState);

        this.EnsureBindingContextIsSet();

        // Inflated without a parent; this unattached layout is what the fragment returns.
        _rootView = this.BindingInflate(Resource.Layout.fragment_finance_tab_payslips, null);
        _listView = _rootView.FindViewById<ListView>(Resource.Id.payslips_listview);
        _refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.payslips_refreshLayout);
        // Depends on ViewModel being available for ImageResourceEmptyView.
        _emptyView = CreateEmptyView();

        // Fails with InvalidOperationException when BindingContext is not an
        // IMvxAndroidBindingContext.
        _adapter = new PayslipsAdapter(BindingContext as IMvxAndroidBindingContext ?? throw new InvalidOperationException());
        // PayslipsAdapter passes these commands to each view holder when it creates it, so they
        // must be set before the list creates any rows.
        _adapter.DownloadCommand = ViewModel.DownloadPayslipAsyncCommand;
        _adapter.ShareCommand = ViewModel.SharePayslipAsyncCommand;

        _listView.Adapter = _adapter;
        
        // The presenter is given a factory that creates a BlockingLoader from the fragment's
        // Context.
        _blockingLoaderPresenter = new MileFen.Core.Definitions.Molecules.Loaders.BlockingLoaderPresenter(() => new BlockingLoader(Context));

        SetBehaviour();
        SetDataBinding();

        return _rootView;
    }

    private void SetDataBinding()
    {
        var bindingSet = this.CreateBindingSet<PayslipFragment, PayslipsSubViewModel>();

        bindingSet.Bind(_emptyView).For(p => p.DescriptionText)
            .To(vm => vm.EmptyViewDescriptionText);

        bindingSet.Bind(this).For(p => p.DownloadTaskNotCompleted)
            .To(vm => vm.DownloadTask.IsNotCompleted);
        
        bindingSet.Bind(this).For(p => p.MoreTaskNotCompleted)
            .To(vm => vm.IsShareLoading);

        // Activates the three bindings; each bound property receives its current view model value.
        bindingSet.Apply();
    }
    
    private void SetBehaviour()
    {
        // The placeholder is created in code and attached to the list here rather than inflated.
        _listView.EmptyView = _emptyView;
        _listView.ShowDivider = false;
        _listView.EnablePullToRefresh = true;
        // Wires the list to the refresh layout after pull-to-refresh has been enabled.
        _listView.SetRefreshLayout(_refreshLayout);
    }
    private EmptyView CreateEmptyView()
    {
        var emptyView = new EmptyView(Context)
        {
            IsButtonHidden = true,
            ImageResource = ViewModel.ImageResourceEmptyView
        };

        return emptyView;
    }
    
    public override void OnDestroyView()
    {
        base.OnDestroyView();
        // Guarded because OnCreateView may not have run; clearing releases the list's adapter
        // reference.
        if (_listView != null)
            _listView.Adapter = null;
    }

    /// <inheritdoc />
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Repeats the guarded detach; running it twice does no harm.
        if (_listView != null)
            _listView.Adapter = null;
    }
}
