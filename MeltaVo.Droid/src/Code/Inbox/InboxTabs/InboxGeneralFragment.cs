/*
 * Shows the inbox's general tab as a swipeable, pull-to-refresh message list inside the inbox tab
 * bar's view pager, with an empty view and a bottom sheet of multi-select actions. OnCreateView
 * wires the list, adapter, empty view and bottom sheet, then binds them to the view model. The
 * view model's InSelectionMode is bound to this fragment's InSelectionMode, so turning selection
 * on or off in the view model shows or hides the bottom sheet. The bottom sheet's measured height
 * feeds back into the container's bottom padding. While the fragment is resumed, it listens for
 * messages deleted from the detail screen and plays a left swipe on the matching list item.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Core.Definitions.Molecules.ListView;
using MileFen.Droid.Source.Common.RgnRecyclerView;
using MileFen.Droid.Source.Molecules.Buttons.BottomButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.GrowingBottomSheets;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.ListViews.SwipeableListView;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Inbox.InboxTabBar;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Source.Fragments;

namespace MeltaVo.Droid.Code.Inbox.InboxTabs;

[Register("meltavo.droid.code.inbox.inboxtabs.InboxGeneralFragment")]
[MvxViewPagerFragmentPresentation(FragmentHostViewType = typeof(InboxTabBarFragment),
    ViewPagerResourceId = Resource.Id.InboxTabbarViewPager)]
public class InboxGeneralFragment : BaseTabFragment<InboxGeneralViewModel>, IBackPressHandlingFragment
{
    private const string _logTag = nameof(InboxGeneralFragment);

    private SwipeableListView? _swipeableListView;
    private ListViewRefreshLayout? _refreshLayout;
    private View? _rootView;
    private GrowingBottomSheet? _growingBottomSheet;
    private EmptyView? _emptyView;
    /// <summary>
    /// Assigned in OnCreateView and read by the selection-mode setter and the height callback, so
    /// neither may run before the view exists.
    /// </summary>
    private Container _container = null!;
    private bool _inSelectionMode;

    /// <summary>
    /// Set through the binding to the view model's InSelectionMode, so the view model drives the
    /// bottom sheet.
    /// </summary>
    public bool InSelectionMode
    {
        get => _inSelectionMode;
        set
        {
            _inSelectionMode = value;

            if (value)
            {
                // The padding is not set here; it is set later, when the sheet reports its
                // measured height to the callback.
                _growingBottomSheet!.Show(OnGrowingBottomSheetHeightMeasuredWhileShowing);
            }
            else
            {
                _growingBottomSheet!.Hide(true);
                // Clears the space that was reserved for the sheet so the list fills the container
                // again.
                _container.PaddingBottom = 0;
            }
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        // Creating the view from the xml.
        base.OnCreateView(inflater, container, savedInstanceState);
        // The root is inflated with a null parent, so the fragment container's layout params are
        // not applied at inflate time.
        _rootView = this.BindingInflate(Resource.Layout.Fragment_Inbox_General, null);
        _container = _rootView.FindViewById<Container>(Resource.Id.Container)!;

        // First we assign our views in the view hierarchy to properties, so we can access them later.
        _swipeableListView = _rootView.FindViewById<SwipeableListView>(Resource.Id.SwipeableListView);
        _refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.ListViewRefreshLayout);

        // Then we need to make sure our recyclerView can connect to the refreshLayout.
        _swipeableListView!.SetRefreshLayout(_refreshLayout);

        // This version of MvvmCross requires us to set our own BindingContext.
        var adapter = new InboxMessageAdapter((BindingContext as MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext)!);

        // Now that we have an adapter we can set it on our recyclerView.
        _swipeableListView!.Adapter = adapter;
        _swipeableListView.EnablePullToRefresh = true;

        _emptyView = CreateEmptyView();
        _swipeableListView!.EmptyView = _emptyView;

        // The observer is given the list, so the list can hear about data changes in the adapter.
        adapter.RegisterAdapterDataObserver(new BaseRgnAdapterDataObserver(_swipeableListView));
        _swipeableListView.Selectable = true;

        _growingBottomSheet = new GrowingBottomSheet(Context!);
        // This must run after the bottom sheet is created, because the buttons are built from the
        // sheet's Context.
        ConstructButtonsForSelectingBottomSheet();

        // Then we create the binding. If you don't want to connect a view to a property in this file,
        // you can just delete or comment the corresponding line.
        var set = this.CreateBindingSet<InboxGeneralFragment, InboxGeneralViewModel>();

        // Binding the SwipeActions
        set.Bind(_swipeableListView.LeftSwipeAction).For(p => p.SwipeCommand).To(vm => vm.ItemSwipedLeftCommand);
        set.Bind(_swipeableListView.RightSwipeAction).For(p => p.SwipeCommand).To(vm => vm.ItemSwipedRightCommand);
        set.Bind(_swipeableListView.LeftSwipeAction).For(p => p.Text).To(vm => vm.SwipeLeftText);
        set.Bind(_swipeableListView.RightSwipeAction).For(p => p.Text).To(vm => vm.SwipeRightText);
        set.Bind(_swipeableListView.LeftSwipeAction).For(p => p.ShouldOvershoot).To(vm => vm.ShouldLeftSwipeOverShoot);
        set.Bind(_swipeableListView.RightSwipeAction).For(p => p.ShouldOvershoot)
            .To(vm => vm.ShouldRightSwipeOverShoot);

        set.Bind(_swipeableListView).For(v => v.ItemSelectionChangedCommand)
            .To(vm => vm.ItemSelectionChangedCommand);

        set.Bind(_swipeableListView).For(v => v.EnableEmptyView).To(vm => vm.EmptyViewEnabled);
        set.Bind(_swipeableListView).For(v => v.InSelectionMode).To(vm => vm.InSelectionMode);
        set.Bind(_emptyView).For(v => v.DescriptionText).To(vm => vm.EmptyViewMessageText);
        // When the view model leaves selection mode, for example after a back press, this binding
        // calls the setter, which hides the sheet.
        set.Bind(this).For(v => v.InSelectionMode).To(vm => vm.InSelectionMode);
        // Last we need to apply the bindings by calling it's Apply() method.
        set.Apply();

        return _rootView;
    }

    /// <summary>
    /// The handler is attached here and detached in OnPause, so it only runs while the fragment is
    /// resumed and is never attached twice.
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();
        if(ViewModel != null)
        {
            ViewModel.InboxMessageDeletedFromDetails += OnMessageDeletedFromDetails;
        }
    }

    public override void OnPause()
    {
        base.OnPause();

        if (ViewModel != null)
        {
            ViewModel.InboxMessageDeletedFromDetails -= OnMessageDeletedFromDetails;
        }
    }

    public override void OnDestroyView()
    {
        _growingBottomSheet!.Hide(true);
        base.OnDestroyView();
    }

    /// <summary>
    /// Builds the delete button and then the read button, and binds their text and commands to the
    /// view model. The list is handed to the sheet only after the bindings are applied. If the
    /// sheet has no Context, the method returns early and the sheet gets no buttons.
    /// </summary>
    private void ConstructButtonsForSelectingBottomSheet()
    {
        if(_growingBottomSheet!.Context == null)
        {
            return;
        }

        var buttons = new List<MileFen.Core.Definitions.Molecules.Buttons.IButton>();

        var deleteButton = new BottomButton(_growingBottomSheet!.Context!) { ImageResource = ViewModel!.MultiSelectDeleteImageResource };
        buttons.Add(deleteButton);
        var readButton = new BottomButton(_growingBottomSheet.Context!) { ImageResource = ViewModel.MultiSelectReadImageResource };
        buttons.Add(readButton);

        var set = this.CreateBindingSet<InboxGeneralFragment, InboxGeneralViewModel>();

        set.Bind(deleteButton).For(v => v.Text).To(vm => vm.MultiSelectDeleteText);
        set.Bind(deleteButton).For(v => v.ClickCommand).To(vm => vm.MultiSelectDeleteCommand);
        set.Bind(readButton).For(v => v.Text).To(vm => vm.MultiSelectMarkAsReadText);
        set.Bind(readButton).For(v => v.ClickCommand).To(vm => vm.MultiSelectReadCommand);

        set.Apply();

        _growingBottomSheet!.Buttons = buttons;
    }

    private EmptyView CreateEmptyView()
    {
        var view = new EmptyView(Context!) { ImageResource = ViewModel!.EmptyViewImageResource, IsButtonHidden = true };
        return view;
    }

    /// <summary>
    /// The event can arrive off the UI thread, so the swipe is posted to the UI thread. Any
    /// exception from the awaited swipe is logged and not rethrown, because nothing awaits the
    /// lambda outside this method.
    /// </summary>
    private void OnMessageDeletedFromDetails(object? sender, InboxMessageInfoEventArgs e)
    {
        Activity?.RunOnUiThread(async () =>
        {
            try
            {
                await _swipeableListView!.SwipeLeft(e.MessageItem!);
            }
            catch (Exception exception)
            {
                LogTrace.TaggedTrace(_logTag, exception.ToString());
            }
        });
    }


    /// <summary>
    /// Returns true when it used the back press to leave selection mode, and false so that normal
    /// back navigation runs otherwise.
    /// </summary>
    bool IBackPressHandlingFragment.HandleBackPress()
    {
        if (ViewModel!.InSelectionMode)
        {
            ViewModel!.InSelectionMode = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reserves bottom padding so the list is not covered by the sheet.
    /// </summary>
    private Task OnGrowingBottomSheetHeightMeasuredWhileShowing(float measuredHeight)
    {
        // If Items is null, the comparison is false and does not count as empty, so the padding is
        // still computed.
        if (_swipeableListView!.Items?.Count() == 0 || !InSelectionMode)
        {
            _container.PaddingBottom = 0;
            return Task.CompletedTask;
        }

        var tabbarheight = 0.0f;
        try
        {
            if (Activity is MainActivity mainActivity)
                tabbarheight = measuredHeight - mainActivity.TabbarHeightInDp;
        }
        catch (Exception e)
        {
            LogTrace.TaggedTrace(_logTag, "Exception while trying to get TabbarHeightInDp from MainActivity", e);
        }

        // Example: a measured height of 180 with a tab bar height of 56 gives a padding of 124. If
        // the result is zero or negative, or the activity is not a MainActivity (which leaves 0),
        // the padding falls back to 20.
        _container.PaddingBottom = tabbarheight > 0 ? tabbarheight : 20;
        return Task.CompletedTask;
    }
}

/// <summary>
/// Each row is inflated from the inbox message item layout, and the holder is told whether it is
/// the last row.
/// </summary>
public class InboxMessageAdapter : SwipeableListViewAdapter
{
    public InboxMessageAdapter(MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext bindingContext) : base(bindingContext)
    {
    }

    public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        // First we read our DataTemplates
        var bindingContext =  new MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext(parent.Context,  BindingContext.LayoutInflaterHolder, null );
        var view = bindingContext.BindingInflate(Resource.Layout.Item_Inbox_Message, parent, false);

        // The view type is kept on the holder as its Id.
        return new InboxMessageViewHolder(view, bindingContext) { Id = viewType };
    }

    public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
    {
        base.OnBindViewHolder(holder, position);

        if(holder is InboxMessageViewHolder inboxMessageViewHolder)
        {
            // Example: with ItemCount 5, only position 4 is marked as the last item.
            inboxMessageViewHolder.IsLastItem = position == ItemCount - 1;
        }
    }
}
