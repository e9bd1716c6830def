/*
 * Shows the annual statements tab of the finance view pager as a pull-to-refresh list with an
 * empty placeholder, and a blocking loader while a download or share is running. OnCreateView
 * inflates the layout and finds the list and refresh layout. It then builds the adapter, hands it
 * the view model's download and share commands, creates the loader presenter, configures the list
 * and applies the bindings. Bindings are applied after the presenter exists, so the first values
 * pushed into the two flag properties reach it instead of being dropped by the null-conditional
 * call.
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
using MeltaVo.Droid.Code.Finance.FinanceTabs.AnnualStatements;
using Binding = MvvmCross.Binding.BindingContext;
using AndroidX.RecyclerView.Widget;
using MileFen.Droid.Source.Molecules.Loaders;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace MeltaVo.Droid.Code.Finance.FinanceTabs;

[Register("meltavo.droid.code.finance.financetabs.annualstatements.AnnualStatementFragment")]
[MvxViewPagerFragmentPresentation(Resource.Id.finances_view_pager,
    typeof(FinanceTabFragment))]
public class AnnualStatementFragment : BaseTabFragment<AnnualStatementsSubViewModel>
{
    private View? _rootView;
    private EmptyView _emptyView;
    private ListView _listView;
    private ListViewRefreshLayout _refreshLayout;

    private AnnualStatementsAdapter _adapter;
    
    /// <summary>
    /// Null until OnCreateView creates it; before then the flag setters store their value but make
    /// no Request call.
    /// </summary>
    private IBlockingLoaderPresenter? _blockingLoaderPresenter;
    
    private bool _downloadTaskNotCompleted;
    private bool _shareTaskNotCompleted;

    /// <summary>
    /// Bound to DownloadTask.IsNotCompleted; every assignment, including the first one pushed by
    /// Apply, forwards the new state to the presenter.
    /// </summary>
    public bool DownloadTaskNotCompleted
    {
        get => _downloadTaskNotCompleted;
        set
        {
            _downloadTaskNotCompleted = value;
            // The key string travels with the state, so the download request is passed under a
            // different key from the share request.
            _blockingLoaderPresenter?.Request(_downloadTaskNotCompleted,"DownloadTaskNotCompleted");
        }
    }
    
    /// <summary>
    /// Unlike the download flag, this one is bound to the view model's ShareIsLoading property
    /// rather than to a task's IsNotCompleted.
    /// </summary>
    public bool ShareTaskNotCompleted
    {
        get => _shareTaskNotCompleted;
        set
        {
            _shareTaskNotCompleted = value;
            _blockingLoaderPresenter?.Request(_shareTaskNotCompleted,"ShareTaskNotCompleted");
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = base.OnCreateView(inflater, container, savedInstanceState);

        this.EnsureBindingContextIsSet();

        // Inflated with a null parent, so the layout is returned unattached and the fragment hands
        // this view back from OnCreateView.
        _rootView = this.BindingInflate(Resource.Layout.fragment_finance_tab_annual_statements, null);
        _listView = _rootView.FindViewById<ListView>(Resource.Id.annualstatements_listview);
        _refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.annualstatements_refreshLayout);
        // Needs ViewModel to be set, because it reads ViewModel.ImageResourceEmptyView.
        _emptyView = CreateEmptyView();
        
        // Throws InvalidOperationException when the fragment's BindingContext is not an
        // IMvxAndroidBindingContext, so view creation fails rather than proceeding without one.
        _adapter = new AnnualStatementsAdapter(BindingContext as IMvxAndroidBindingContext ?? throw new InvalidOperationException());
        // Both commands are assigned before the adapter is attached to the list.
        _adapter.DownloadCommand = ViewModel.DownloadAnnualStatementAsyncCommand;
        _adapter.ShareCommand = ViewModel.ShareAnnualStatementAsyncCommand;

        _listView.Adapter = _adapter;
        
        // The presenter receives a factory that builds a BlockingLoader from the fragment's
        // Context, not a ready loader instance.
        _blockingLoaderPresenter = new MileFen.Core.Definitions.Molecules.Loaders.BlockingLoaderPresenter(() => new BlockingLoader(Context));

        SetBehaviour();
        SetDataBinding();

        return _rootView;
    }

    private void SetDataBinding()
    {
        var bindingSet = this.CreateBindingSet<AnnualStatementFragment, AnnualStatementsSubViewModel>();

        bindingSet.Bind(_emptyView).For(v => v.DescriptionText)
            .To(vm => vm.EmptyViewDescriptionText);
        
        bindingSet.Bind(this).For(p => p.DownloadTaskNotCompleted)
            .To(vm => vm.DownloadTask.IsNotCompleted);
        
        bindingSet.Bind(this).For(p => p.ShareTaskNotCompleted)
            .To(vm => vm.ShareIsLoading);

        // Until Apply runs, none of the three bindings above pushes values.
        bindingSet.Apply();
    }
    
    private void SetBehaviour()
    {
        // The placeholder is created in code and handed to the list here; it is not part of the
        // inflated layout.
        _listView.EmptyView = _emptyView;
        _listView.ShowDivider = false;
        _listView.EnablePullToRefresh = true;
        // Links the list to the refresh layout found in OnCreateView, after pull-to-refresh has
        // been enabled.
        _listView.SetRefreshLayout(_refreshLayout);
    }
    private EmptyView CreateEmptyView()
    {
        // The button is hidden and the image comes from the view model; the description text is
        // filled in later by the binding.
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
        // Detaching the adapter drops the list's reference to it; the null check covers the case
        // where OnCreateView never ran.
        if (_listView != null)
            _listView.Adapter = null;
    }

    /// <inheritdoc />
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Repeats the detach with the same null guard, so it is harmless if OnDestroyView already
        // cleared the adapter.
        if (_listView != null)
            _listView.Adapter = null;
    }
}
