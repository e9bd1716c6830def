/*
 * A tab page that lists planning inbox messages in a swipeable, selectable list with
 * pull-to-refresh, driven by InboxPlanningViewModel. OnCreateView inflates the layout, attaches
 * the adapter, empty view and a bottom sheet of multi-select buttons, then binds swipe actions,
 * selection and the empty state to the view model. Selection mode flows from the view model into
 * both the list and this fragment's InSelectionMode. That property shows or hides the bottom sheet
 * and pads the container so the list clears it. A back press leaves selection mode. While resumed,
 * the page turns each message deleted from the details screen into a left swipe on the list.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Tabs;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Core.Common.Models;
using MileFen.Droid.Source.Common.RgnRecyclerView;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.ListViews.SwipeableListView;
using MileFen.Droid.Source.Molecules.GrowingBottomSheets;
using MileFen.Droid.Source.Molecules.Buttons.BottomButtons;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Droid.Source.Fragments;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using MileFen.Droid.Source.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.Containers;
using Com.Google.Android.Exoplayer2;
using MeltaVo.Core.Code.Inbox.Common;

namespace MeltaVo.Droid.Code.Inbox.InboxTabs
{
    /// <summary>
    /// The page is placed in the view pager of InboxTabBarFragment. Register fixes the Java class
    /// name Android uses for this fragment.
    /// </summary>
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.InboxTabbarViewPager,
        FragmentHostViewType = typeof(Inbox.InboxTabBar.InboxTabBarFragment))]
    [Register("meltavo.droid.code.inbox.inboxtabs.InboxPlanningFragment")]
    public class InboxPlanningFragment : BaseTabFragment<InboxPlanningViewModel>, IBackPressHandlingFragment
    {
        const string _logTag = nameof(InboxPlanningFragment);

        SwipeableListView _swipeableListView;
        ListViewRefreshLayout _refreshLayout;
        View _rootView;
        GrowingBottomSheet _growingBottomSheet;
        EmptyView _emptyView;
        Container _container;

        /// <summary>
        /// This property is set through the binding made in OnCreateView. Turning it on shows the
        /// sheet and sets padding once the sheet's height is measured. Turning it off hides the
        /// sheet with animation and drops the padding at once.
        /// </summary>
        public bool InSelectionMode
        {
            get => _inSelectionMode;
            set
            {
                _inSelectionMode = value;
                if (value)
                {
                    _growingBottomSheet.Show(OnGrowingBottomSheetHeightMeasuredWhileShowing);
                }
                else
                {
                    _growingBottomSheet.Hide(true);
                    _container.PaddingBottom = 0;
                }
            }
        }
        bool _inSelectionMode;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The returned view comes from BindingInflate with no parent, and the result of the
            // base call above is not used.
            _rootView = this.BindingInflate(Resource.Layout.inbox_tab_planning_fragment, null);

            _container = _rootView.FindViewById<Container>(Resource.Id.inbox_tab_planning_fragment_container);
            _swipeableListView = _rootView.FindViewById<SwipeableListView>(Resource.Id.inbox_tab_planning_fragment_list);
            _refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.inbox_tab_planning_fragment_refresh_layout);

            _swipeableListView.SetRefreshLayout(_refreshLayout);
            var adapter = new InboxMessageAdapter((IMvxAndroidBindingContext)BindingContext);
            // The observer is built around the list and registered before the adapter is assigned,
            // so it is in place for the first data change.
            adapter.RegisterAdapterDataObserver(new BaseRgnAdapterDataObserver(_swipeableListView));
            _swipeableListView.Adapter = adapter;
            _swipeableListView.EnablePullToRefresh = true;
            _swipeableListView.Selectable = true;

            // The empty view is created here so that its DescriptionText can be bound in the set
            // below.
            _emptyView = CreateEmptyView();
            _swipeableListView.EmptyView = _emptyView;

            // The sheet must exist before its buttons are built and before the InSelectionMode
            // binding is applied. Both use it, and the binding can call the setter as soon as it
            // is applied.
            _growingBottomSheet = new GrowingBottomSheet(Context);
            ConstructButtonsForSelectingBottomSheet();

            var bindingSet = this.CreateBindingSet<InboxPlanningFragment, InboxPlanningViewModel>();

            // Each swipe direction gets its own command, label text and overshoot flag from the
            // view model.
            bindingSet.Bind(_swipeableListView.LeftSwipeAction).For(p => p.SwipeCommand).To(vm => vm.ItemSwipedLeftCommand);
            bindingSet.Bind(_swipeableListView.RightSwipeAction).For(p => p.SwipeCommand).To(vm => vm.ItemSwipedRightCommand);
            bindingSet.Bind(_swipeableListView.LeftSwipeAction).For(p => p.Text).To(vm => vm.SwipeLeftText);
            bindingSet.Bind(_swipeableListView.RightSwipeAction).For(p => p.Text).To(vm => vm.SwipeRightText);
            bindingSet.Bind(_swipeableListView.LeftSwipeAction).For(p => p.ShouldOvershoot).To(vm => vm.ShouldLeftSwipeOverShoot);
            bindingSet.Bind(_swipeableListView.RightSwipeAction).For(p => p.ShouldOvershoot).To(vm => vm.ShouldRightSwipeOverShoot);
            bindingSet.Bind(_swipeableListView).For(v => v.ItemSelectionChangedCommand).To(vm => vm.ItemSelectionChangedCommand);
            bindingSet.Bind(_swipeableListView).For(v => v.EnableEmptyView).To(vm => vm.EmptyViewEnabled);
            bindingSet.Bind(_swipeableListView).For(v => v.InSelectionMode).To(vm => vm.InSelectionMode);

            bindingSet.Bind(_emptyView).For(v => v.DescriptionText).To(vm => vm.EmptyViewMessageText);
            bindingSet.Bind(this).For(v => v.InSelectionMode).To(vm => vm.InSelectionMode);

            bindingSet.Apply();

            return _rootView;
        }

        public override void OnDestroyView()
        {
            // The sheet is hidden before the base teardown, so it is not left showing after this
            // page's view is destroyed.
            _growingBottomSheet.Hide(animated: true);
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();
            if (ViewModel != null)
            {
                // Subscribing here and unsubscribing in OnPause keeps the handler active only
                // while the page is resumed. It also avoids a second subscription when the page
                // resumes again.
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

        /// <summary>
        /// Builds two buttons, delete then mark-as-read, in that list order. Their images are read
        /// once from ViewModel, so ViewModel must already be set. Their texts and click commands
        /// are bound, then the list is handed to the sheet.
        /// </summary>
        void ConstructButtonsForSelectingBottomSheet()
        {
            var buttons = new List<IButton>();

            var deleteButton = new BottomButton(_growingBottomSheet.Context)
            {
                ImageResource = ViewModel.MultiSelectDeleteImageResource,
            };
            buttons.Add(deleteButton);

            var markAsReadButton = new BottomButton(_growingBottomSheet.Context)
            {
                ImageResource = ViewModel.MultiSelectReadImageResource,
            };
            buttons.Add(markAsReadButton);

            var bindingSet = this.CreateBindingSet<InboxPlanningFragment, InboxPlanningViewModel>();

            bindingSet.Bind(deleteButton).For(v => v.Text).To(vm => vm.MultiSelectDeleteText);
            bindingSet.Bind(deleteButton).For(v => v.ClickCommand).To(vm => vm.MultiSelectDeleteCommand);
            bindingSet.Bind(markAsReadButton).For(v => v.Text).To(vm => vm.MultiSelectMarkAsReadText);
            bindingSet.Bind(markAsReadButton).For(v => v.ClickCommand).To(vm => vm.MultiSelectReadCommand);
            bindingSet.Apply();

            _growingBottomSheet.Buttons = buttons;
        }

        EmptyView CreateEmptyView()
        {
            // The empty view's image is read once from ViewModel, and its button is hidden.
            var emptyView = new EmptyView(Context)
            {
                ImageResource = ViewModel.EmptyViewImageResource,
                IsButtonHidden = true
            };
            return emptyView;
        }

        void OnMessageDeletedFromDetails(object sender, InboxMessageInfoEventArgs e)
        {
            // The work is run on the UI thread because it touches the list. If the fragment has no
            // Activity, nothing happens. The lambda is async void, so the try/catch is the only
            // place an error from SwipeLeft is handled; it is logged and not rethrown.
            Activity?.RunOnUiThread(async () =>
            {
                try
                {
                    await _swipeableListView.SwipeLeft(e.MessageItem);
                }
                catch (Exception ex)
                {
                    LogTrace.TaggedTrace(_logTag, ex.ToString());
                }
            });
        }

        /// <summary>
        /// Returning true consumes the back press. Clearing the view model's InSelectionMode
        /// reaches the list and this fragment through the bindings, which hides the sheet.
        /// </summary>
        bool IBackPressHandlingFragment.HandleBackPress()
        {
            if (ViewModel.InSelectionMode)
            {
                ViewModel.InSelectionMode = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called with the sheet's measured height. If the list is empty or selection mode has
        /// ended, the padding is 0. Otherwise the padding is the height minus the tab bar height.
        /// For example, 120 minus 56 gives 64. When that difference is not positive, or the
        /// activity is not MainActivity, the padding falls back to 20.
        /// </summary>
        Task OnGrowingBottomSheetHeightMeasuredWhileShowing(float measuredHeight)
        {
            // A null Items does not match "is 0", so a list without items falls to the padding
            // branch as long as selection mode is on.
            if (_swipeableListView.Items?.Count() is 0 || !InSelectionMode)
            {
                _container.PaddingBottom = 0;
            }
            else
            {
                var offset = 0f;

                try
                {
                    if (Activity is MainActivity mainActivity)
                    {
                        offset = measuredHeight - mainActivity.TabbarHeightInDp;
                    }
                }
                catch (Exception e)
                {
                    LogTrace.TaggedTrace(nameof(InboxGeneralFragment), "Exception while trying to get TabbarHeightInDp from MainActivity", e);
                }

                _container.PaddingBottom = offset > 0 ? offset : 20;
            }
            return Task.CompletedTask;
        }
    }
}
