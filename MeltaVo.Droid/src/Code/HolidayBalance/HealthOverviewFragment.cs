/*
 * Shows the health overview sub-view-model as a list inside the main view model's content frame,
 * and the true argument adds the fragment to the back stack. OnCreateView inflates a bound layout,
 * finds the list view, attaches a HealthOverviewAdapter built on the fragment's binding context,
 * and then turns off dividers and pull-to-refresh. Both teardown callbacks detach the adapter from
 * the list.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Main;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Health.HealthOverview;
using View = Android.Views.View;

namespace MeltaVo.Droid.Code.HolidayBalance;

[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
public class HealthOverviewFragment : BaseFragment<Core.Code.Health.HealthOverview.HealthOverviewSubViewModel>
{
    private View _rootView;
    private ListView _listView;
    private HealthOverviewAdapter _adapter;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        // The binding context must exist before BindingInflate and the adapter use it.
        this.EnsureBindingContextIsSet();

        _rootView = InitView(inflater);
        _listView = _rootView.FindViewById<ListView>(Resource.Id.health_overview_list_view);
        // The `as` cast passes null to the adapter if the context is not an Android binding
        // context.
        _adapter = new HealthOverviewAdapter(BindingContext as IMvxAndroidBindingContext);
        _listView.Adapter = _adapter;

        SetBehaviour();

        return _rootView;
    }

    private void SetBehaviour()
    {
        _listView.ShowDivider = false;
        // This list has no refresh layout attached, so pull-to-refresh stays off.
        _listView.EnablePullToRefresh = false;  
    }

    private View InitView(LayoutInflater inflater) => this.BindingInflate(Resource.Layout.HealthOverviewFragment, null);

    public override void OnDestroyView()
    {
        base.OnDestroyView();
        // The null check covers teardown that runs before OnCreateView has found the list.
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
