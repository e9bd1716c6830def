using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Droid.Source.Common.RgnRecyclerView.ItemAnimation;
using MileFen.Droid.Source.Common.RgnRecyclerView.ItemAnimation.Animations;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Main;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace MeltaVo.Droid.Code.Home;

[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
[Register("HomeFragment")]
public class HomeFragment : BaseFragment<HomeSubViewModel>
{
    private ListView _listView;
    private Header _header;
    private HomeAdapter _homeAdapter;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        // The base result is not used; the view returned comes from BindingInflate below.
        base.OnCreateView(inflater, container, savedInstanceState);

        // Inflating with a null root means the fragment's container does not supply layout
        // parameters; BindingInflate lets the layout's bindings reach this fragment's binding
        // context.
        View view = this.BindingInflate(Resource.Layout.fragment_Home, null);

        _listView = view.FindViewById<ListView>(Resource.Id.fragment_Home_listView);
        var listViewRefreshLayout = view.FindViewById<ListViewRefreshLayout>(Resource.Id.fragment_Home_listViewRefreshLayout);
        // The list is linked to its refresh layout here, and SetBehaviour then turns
        // pull-to-refresh on.
        _listView.SetRefreshLayout(listViewRefreshLayout);

        SetStyling();
        // SetBehaviour uses _listView, so it must run after the lookup above.
        SetBehaviour();

        return view;
    }

    private void SetStyling()
    {
    }

    public override void OnResume()
    {
		base.OnResume();
        
        try
        {
            // The header scroll effect is only added when the host is MainActivity, and any
            // exception is logged so that resuming still completes.
            if (Activity is MainActivity mainActivity)
            {
                mainActivity.AddScrollEffectToHeaderContent(_listView);
            }
        }
        catch (Exception ex)
        {
            LogTrace.TaggedTrace(nameof(HomeFragment), "Exception while trying to AddScrollEffectToHeaderContent" , ex);
        }
    }

    public override void OnPause()
    {
        try
        {
            // When the view model asks to keep the header, the scroll effect is left in place and
            // OnPause returns early after calling base.OnPause itself.
            if (ViewModel != null && ViewModel.DontResetHeaderWhileLeavingHome)
            {
                base.OnPause();
                return;
            }

            if (Activity is MainActivity mainActivity)
            {
                mainActivity.RemoveScrollEffectToHeader();
            }
        }
        catch (Exception ex)
        {
            LogTrace.TaggedTrace(nameof(HomeFragment), "Exception while trying to RemoveScrollEffectToHeader", ex);
        }

        // This is reached after the effect is removed or after a logged exception, so every path
        // calls base.OnPause once.
        base.OnPause();
    }

    public override void OnDestroyView()
    {
	    base.OnDestroyView();
	    // The adapter is detached so the list no longer holds HomeAdapter; the null check covers a
	    // view that was never created.
	    if (_listView != null)
	    {
		    _listView.Adapter = null;
	    }
    }
    
    public override void OnDestroy()
    {
	    base.OnDestroy();
	    if (_listView != null)
	    {
		    _listView.Adapter = null;
	    }
    }

    private void SetBehaviour()
    {
        // The adapter is built from this fragment's binding context.
        _homeAdapter = new HomeAdapter(this.BindingContext as IMvxAndroidBindingContext);
        _listView.Adapter = _homeAdapter;
        _listView.EnablePullToRefresh = true;
        _listView.ShowDivider = false;

        // DefaultFocusHighlightEnabled exists only from API 26.
        if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
        {
            _listView.DefaultFocusHighlightEnabled = false;
        }

        // Removed rows scale and slide out, and moved rows translate.
        var itemAnimator = new RgnRecyclerViewItemAnimator
        {
            RemoveAnimation = new ScaleSlideTopLeftRemoveAnimation(),
            MoveAnimation = new TranslateXYMoveAnimation()
        };
        _listView.SetItemAnimator(itemAnimator);
    }
}
