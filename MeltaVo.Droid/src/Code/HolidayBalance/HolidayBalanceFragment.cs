/*
 * Shows the holiday balance view model as a refreshable list in the main view model's content
 * frame, with an empty view when there are no rows. OnCreateView inflates a bound layout, finds
 * the list and refresh layout, builds the empty view and adapter from view model values, wires up
 * list behaviour and binds the empty text. The Register attribute fixes the Java class name. Both
 * teardown callbacks detach the adapter from the list.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Droid.Source.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.HolidayBalance;
using MeltaVo.Core.Code.Main;
using MeltaVo.Droid.Code.Common;
using View = Android.Views.View;
using MvvmCross.Binding.BindingContext;

namespace MeltaVo.Droid.Code.HolidayBalance;

[Register("meltavo.droid.code.holidaybalance")]
[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
public class HolidayBalanceFragment : BaseFragment<HolidayBalanceViewModel>
{
    private View _rootView;
    private EmptyView _emptyView;
    private ListView _listView;
    private ListViewRefreshLayout _refreshLayout;
    private HolidayBalanceAdapter _adapter;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        // BindingInflate and the binding set below both need the binding context.
        this.EnsureBindingContextIsSet();

        _rootView = InitView(inflater);
        _listView = _rootView.FindViewById<ListView>(Resource.Id.absence);
        _refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.refreshlayout);
        // This reads ViewModel.ImageResourceEmptyView once, so the view model must already be
        // attached. A later change to that image does not reach the view; only the description
        // text is bound.
        _emptyView = this.CreateEmptyView();
        // The adapter copies the view model's command once, so the command property should not be
        // replaced after this point.
        _adapter = CreateAdapter();
        _listView.Adapter = _adapter;

        SetBehaviour();
        SetDataBinding();

        return _rootView;
    }

    private void SetDataBinding()
    {
        var set = this.CreateBindingSet<HolidayBalanceFragment, HolidayBalanceViewModel>();
        // Binds the empty view's description to the view model, so its text follows changes to
        // EmptyViewText.
        set.Bind(this._emptyView).For(p => p.DescriptionText).To(vm => vm.EmptyViewText);
        set.Apply();
    }

    private void SetBehaviour()
    {
        // The empty view must be built before this runs, which is why CreateEmptyView is called
        // earlier in OnCreateView.
        _listView.EmptyView = this._emptyView;
        _listView.ShowDivider = false;
        _listView.EnablePullToRefresh = true;
        // Pull-to-refresh uses the refresh layout that was found in the inflated layout.
        _listView.SetRefreshLayout(_refreshLayout);
    }

    private HolidayBalanceAdapter CreateAdapter()
    {
        var adapter = new HolidayBalanceAdapter(BindingContext as IMvxAndroidBindingContext)
        {
            ExpansionChangedCommand = ViewModel.ExpansionChangedForItemCommand
        };

        return adapter;
    }

    private View InitView(LayoutInflater inflater) => this.BindingInflate(Resource.Layout.HolidayBalanceFragment, null);

    private EmptyView CreateEmptyView()
    {
        var emptyView = new EmptyView(this.Context)
        {
            IsButtonHidden = true,
            ImageResource = ViewModel.ImageResourceEmptyView
        };

        return emptyView;
    }

    public override void OnDestroyView()
    {
        base.OnDestroyView();
        if (this._listView != null)
        {
            _listView.Adapter = null;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();        
        if (this._listView != null)
        {
            _listView.Adapter = null;
        }
    }
}
