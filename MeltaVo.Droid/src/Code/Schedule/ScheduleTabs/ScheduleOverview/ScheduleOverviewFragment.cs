using System;
using System.Linq;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.Smoothscrolling.Linear;
using MileFen.Droid.Source.Common.Utils;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview
{
	/// <summary>
	/// Shown as a page of the tab bar view pager, hosted by the activity whose view model is
	/// ScheduleTabBarViewModel.
	/// </summary>
	[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.scheduleTabBarViewPager, ActivityHostViewModelType = typeof(ScheduleTabBarViewModel))]
	[Register("meltavo.droid.code.schedule.scheduletabs.scheduleoverview")]
	public class ScheduleOverviewFragment : BaseTabFragment<ScheduleOverviewViewModel>
	{
		/// <summary>
		/// Height of a week header in dp; the scroll to the start shift is offset by it so a header
		/// pinned at the top does not cover the shift.
		/// </summary>
		private const int _weekHeaderHeightDp = 65;

		private View _rootView;
		private ListView _listView;
		private ListViewRefreshLayout _listViewRefreshLayout;
		private ScheduleOverviewAdapter _adapter;
		private SingleTextButtonBottomSheet _bottomSheet;
		private IBlockingLoaderPresenter _blockingLoaderPresenter;

		private bool _confirmTaskNotCompleted;
		private bool _acceptTaskNotCompleted;
		private bool _declineTaskNotCompleted;
		private long _startShiftId;

		/// <summary>
		/// Bound to ConfirmTask.IsNotCompleted; each change asks the blocking loader to show or
		/// hide under the "Confirm" key, so the three tasks request the loader separately.
		/// </summary>
		public bool ConfirmTaskNotCompleted
		{
			get => _confirmTaskNotCompleted;
			set
			{
				_confirmTaskNotCompleted = value;
				_blockingLoaderPresenter?.Request(_confirmTaskNotCompleted, "Confirm");
			}
		}

		public bool AcceptTaskNotCompleted
		{
			get => _acceptTaskNotCompleted;
			set
			{
				_acceptTaskNotCompleted = value;
				_blockingLoaderPresenter?.Request(_acceptTaskNotCompleted, "Accept");
			}
		}

		public bool DeclineTaskNotCompleted
		{
			get => _declineTaskNotCompleted;
			set
			{
				_declineTaskNotCompleted = value;
				_blockingLoaderPresenter?.Request(_declineTaskNotCompleted, "Decline");
			}
		}

		/// <summary>
		/// Bound to the view model's StartShiftId. A positive id subscribes to OnItemsUpdated so
		/// the list can scroll to that shift once items arrive; zero or less leaves the list where
		/// it is.
		/// </summary>
		public long StartShiftId
		{
			get => _startShiftId;
			set
			{
				_startShiftId = value;

				if (_startShiftId > 0)
				{
					// Each positive value adds another handler, but OnItemsUpdated unsubscribes
					// after its first run and OnPause removes it too.
					ViewModel.OnItemsUpdated += OnItemsUpdated;
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			this.EnsureBindingContextIsSet();

			_rootView = this.BindingInflate(Resource.Layout.rgnanytime_schedule_overview_fragment, null);
			_listView = _rootView.FindViewById<ListView>(Resource.Id.scheduleOverviewListView);
			_listViewRefreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.scheduleOverviewRefreshLayout);
			_bottomSheet = _rootView.FindViewById<SingleTextButtonBottomSheet>(Resource.Id.scheduleOverviewBottomSheet);

			// The refresh layout is attached before binding so the bound RefreshCommand and
			// IsRefreshing have a layout to drive.
			_listView.SetRefreshLayout(_listViewRefreshLayout);
			_adapter = new ScheduleOverviewAdapter(this.BindingContext as IMvxAndroidBindingContext)
			{
				ItemTemplateSelector = new ShiftsTemplateSelector(),
				LoadOlderShiftsCommand = ViewModel.LoadOlderShiftsAsyncCommand,
				ShiftCheckedCommand = ViewModel.ShiftSelectionChangedAsyncCommand,
				DeclineButtonCommand = ViewModel.DeclineShiftAsyncCommand,
				AcceptButtonCommand = ViewModel.AcceptShiftAsyncCommand,
				ItemClickCommand = ViewModel.ItemClickCommand,
				LoadMoreShiftsCommand = ViewModel.LoadMoreCommand,
			};
			_listView.Adapter = _adapter;

			// The factory defers creating the loader view until the presenter first needs one,
			// using the fragment's current Context.
			_blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(Context));

			// Behaviour and bindings run after the adapter is set, because the bindings target the
			// list and bottom sheet found above.
			SetBehaviour();
			SetDataBinding();

			return _rootView;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();

			if (_listView != null)
			{
				// Detaching the adapter lets the list release its view holders together with the
				// destroyed view.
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

		public override void OnPause()
		{
			base.OnPause();

			// Stops a pending scroll to the start shift from firing while the fragment is not
			// shown.
			ViewModel.OnItemsUpdated -= OnItemsUpdated;
		}

		private void SetBehaviour()
		{
			_listView.EnablePullToRefresh = true;
			_listView.ShowDivider = false;
		}

		private void SetDataBinding()
		{
			MvxFluentBindingDescriptionSet<ScheduleOverviewFragment, ScheduleOverviewViewModel> set = this.CreateBindingSet<ScheduleOverviewFragment, ScheduleOverviewViewModel>();

			set.Bind(_listView).For(p => p.RefreshCommand).To(vm => vm.RefreshAsyncCommand);
			set.Bind(_listView).For(p => p.IsRefreshing).To(vm => vm.IsRefreshing);
			set.Bind(_listView).For(p => p.IsLoadingMore).To(vm => vm.LoadingMoreTask.IsNotCompleted);

			set.Bind(_bottomSheet.FirstTextButton).For(x => x.Text).To(vm => vm.BottomSheetText);
			set.Bind(_bottomSheet.FirstTextButton).For(v => v.IsDisabled).To(vm => vm.IsBottomSheetDisabled);
			set.Bind(_bottomSheet.FirstTextButton).For(v => v.ClickCommand).To(vm => vm.BottomSheetActionCommand);

			set.Bind(this).For(p => p.ConfirmTaskNotCompleted).To(vm => vm.ConfirmTask.IsNotCompleted);
			set.Bind(this).For(p => p.AcceptTaskNotCompleted).To(vm => vm.AcceptTask.IsNotCompleted);
			set.Bind(this).For(p => p.DeclineTaskNotCompleted).To(vm => vm.DeclineTask.IsNotCompleted);
			set.Bind(this).For(p => p.StartShiftId).To(vm => vm.StartShiftId);

			set.Apply();
		}
		
		/// <summary>
		/// Scrolls once to the shift with StartShiftId, snapping it just below the week header,
		/// then unsubscribes so later updates do not scroll again. If the shift is missing or the
		/// layout manager is not linear, nothing scrolls but the handler still unsubscribes.
		/// </summary>
		private void OnItemsUpdated(object sender, EventArgs e)
		{
			if (StartShiftId > 0)
			{
				object dataContext = ViewModel.Items.FirstOrDefault(x => x is Shift shift && shift.Id == StartShiftId);

				if (dataContext != null)
				{
					RecyclerView.LayoutManager layoutManager = _listView.GetLayoutManager();

					if (layoutManager is LinearLayoutManager linearLayoutManager)
					{
						int position = ViewModel.Items.IndexOf(dataContext);

						// 70f is passed to the scroller as is; SnapToTop puts the target at the
						// top, and VerticalOffset pushes it down by the header height in pixels,
						// e.g. 65 dp at density 2 gives 130 px.
						var smoothScroller = new ConfigurableLinearSmoothScroller(Context, linearLayoutManager, 
							SmoothScrollSnapType.SnapToTop, 70f)
						{									
							TargetPosition = position,
							VerticalOffset = (int)DimensionUtils.PxFromDp(Context, _weekHeaderHeightDp),
						};
												
						linearLayoutManager.StartSmoothScroll(smoothScroller);
					}
				}
			}
			
			ViewModel.OnItemsUpdated -= OnItemsUpdated;
		}
	}
}
