/*
 * Shows the payments tab of the finance view pager as a pull-to-refresh list with an empty
 * placeholder whose description text is bound to the view model. OnCreateView inflates the layout
 * and finds the list and refresh layout. It then builds the adapter, passes it the view model's
 * expansion command, configures the list and applies the single binding. There is no loader
 * presenter, and the adapter is detached when the view or fragment is destroyed.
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
using MileFen.Droid.Source.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Finance.FinanceTabBar;
using Binding = MvvmCross.Binding.BindingContext;
using AndroidX.RecyclerView.Widget;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace MeltaVo.Droid.Code.Finance.FinanceTabs.Payments;

[Register("meltavo.droid.code.finance.financetabs.payments.PaymentFragment")]
[MvxViewPagerFragmentPresentation(Resource.Id.finances_view_pager, 
    typeof(FinanceTabFragment))]
public class PaymentFragment : BaseTabFragment<PaymentsSubViewModel>
{
    private View? _rootView;
    private EmptyView _emptyView;
    private ListView _listView;
    private ListViewRefreshLayout _refreshLayout;

    private PaymentsAdapter _adapter;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = base.OnCreateView(inflater, container, savedInstanceState);

        this.EnsureBindingContextIsSet();

        // A null parent means the returned layout is unattached; this is the view OnCreateView
        // gives back.
        _rootView = this.BindingInflate(Resource.Layout.fragment_finance_tab_payments, null);
        _listView = _rootView.FindViewById<ListView>(Resource.Id.payments_listview);
        _refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.payments_refreshLayout);
        // Reads ViewModel.ImageResourceEmptyView, so the view model must already be set.
        _emptyView = CreateEmptyView();
        
        // Throws InvalidOperationException if the binding context is not an
        // IMvxAndroidBindingContext.
        _adapter = new PaymentsAdapter(BindingContext as IMvxAndroidBindingContext ?? throw new InvalidOperationException());
        // The expansion command is set on the adapter before the adapter is given to the list.
        _adapter.ExpansionChangedCommand = ViewModel.ExpansionChangedForItemCommand;
        
        _listView.Adapter = _adapter;

        SetBehaviour();
        SetDataBinding();

        return _rootView;
    }

    private void SetDataBinding()
    {
        var bindingSet = this.CreateBindingSet<PaymentFragment, PaymentsSubViewModel>();

        // Only the empty view's description text is bound in this tab.
        bindingSet.Bind(_emptyView).For(v => v.DescriptionText)
            .To(vm => vm.EmptyViewDescriptionText);

        bindingSet.Apply();
    }
    
    private void SetBehaviour()
    {
        // The placeholder is built in code, not inflated with the layout, and is attached to the
        // list here.
        _listView.EmptyView = _emptyView;
        _listView.ShowDivider = false;
        _listView.EnablePullToRefresh = true;
        // Must come after EnablePullToRefresh so the refresh layout is wired to a list that has
        // pulling enabled.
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
        // The null guard covers a view that was never created; clearing the adapter releases the
        // list's reference to it.
        if (_listView != null)
            _listView.Adapter = null;
    }

    /// <inheritdoc />
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Same guarded detach, safe to run after OnDestroyView has already cleared it.
        if (_listView != null)
            _listView.Adapter = null;
    }
}
