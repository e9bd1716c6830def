/*
 * Shows the extra-shift list inside the schedule screen's view pager, with pull-to-refresh, an
 * empty view and item clicks bound to the sub view model. A one-second timer drives the
 * countdowns. Each tick runs the view model's TimerElapsedCommand and then asks the adapter, on
 * the UI thread, to refresh its countdown texts. The timer starts when the view is created and on
 * resume, and it stops on pause or whenever the pager reports this tab as not shown.
 */
using System.Timers;
using Android.OS;
using Android.Views;
using AndroidX.SwipeRefreshLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Definitions.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.EmptyViews;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Droid.Code.Common.TabBar;
using Timer = System.Timers.Timer;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ExtraShifts
{
    [Android.Runtime.Register("meltavo.droid.code.schedule.scheduletabs.extrashifts.ScheduleExtraShiftsFragment")]
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.scheduleTabBarViewPager,
        ActivityHostViewModelType = typeof(ScheduleTabBarViewModel))]
    public class ScheduleExtraShiftsFragment : BaseTabFragment<ScheduleExtraShiftsSubViewModel>
    {
        private View _rootView;

        private ListView _extraShiftsListView;
        private ListViewRefreshLayout _refreshLayout;
        private ScheduleExtraShiftsAdapter _extraShiftsAdapter;
        /// <summary>
        /// Replaced on each OnCreateView and ticks every 1000 ms.
        /// </summary>
        private Timer _timer;
        private EmptyView _emptyView;

        public override View OnCreateView(
            Android.Views.LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState
        )
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate below needs the binding context to exist.
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.view_schedule_extra_shifts, null);
            
            _extraShiftsListView = _rootView.FindViewById<ListView>(Resource.Id.scheduleExtraShiftsListView);
            _refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.scheduleExtraShiftsRefreshLayout);

            // The adapter shares this fragment's binding context, so rows bind within it.
            _extraShiftsAdapter = new ScheduleExtraShiftsAdapter(BindingContext as IMvxAndroidBindingContext);
            _emptyView = CreateEmptyView();
            
            _extraShiftsListView.SetRefreshLayout(_refreshLayout);
            _extraShiftsListView.Adapter = _extraShiftsAdapter;
            _extraShiftsListView.EnablePullToRefresh = true;
            // The empty view appears only while EnableEmptyView, bound to EmptyViewEnabled, is
            // true.
            _extraShiftsListView.EmptyView = _emptyView;

            var set = this.CreateBindingSet<ScheduleExtraShiftsFragment, ScheduleExtraShiftsSubViewModel>();

            set.Bind(_extraShiftsListView).For(p => p.Items)
                .To(vm => vm.ExtraShiftItems);

            set.Bind(_extraShiftsListView).For(p => p.ItemClick)
                .To(vm => vm.ItemClickCommand);

            set.Bind(_extraShiftsListView).For(p => p.IsRefreshing)
                .To(vm => vm.IsLoading);

            set.Bind(_extraShiftsListView).For(p => p.RefreshCommand)
                .To(vm => vm.RefreshAsyncCommand);

            set.Bind(_emptyView).For(p => p.DescriptionText)
                .To(vm => vm.NoResultMessage);
            
            set.Bind(_extraShiftsListView).For(p => p.EnableEmptyView)
                .To(vm => vm.EmptyViewEnabled);

            set.Apply();

            // OnCreateView can run again for the same fragment when the pager recreates its view.
            // The old timer is stopped, unhooked and disposed so that only one timer ticks.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= OnTimerElapsed;
                _timer.Dispose();
            }

            _timer = new Timer(1000);
            _timer.Elapsed += OnTimerElapsed;
            _timer.Start();
            
            return _rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            _timer?.Start();
        }

        public override void OnPause()
        {
            base.OnPause();
            
            _timer?.Stop();
        }

        /// <summary>
        /// The null checks cover calls that arrive before OnCreateView has created the timer.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            
            // Stop or start the timer when the secondary tab content is or isn't presented.
            if (menuVisible)
            {
                _timer?.Start();
            }
            else
            {
                _timer?.Stop();
            }
        }

        private EmptyView CreateEmptyView()
        {
            // Reads the view model, so it is only called after the base OnCreateView.
            return new EmptyView(Context)
            {
                ImageResource = ViewModel.EmptyViewImageResource,
                IsButtonHidden = true
            };
        }
        
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the adapter update is
        /// posted to the UI thread. Null checks cover ticks that arrive after the fragment has lost
        /// its activity or view model.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            ViewModel?.TimerElapsedCommand?.ExecuteAsync();
            
            Activity?.RunOnUiThread(() =>
            {
                _extraShiftsAdapter?.RequestCountdownTextUpdate();
            });
        }
    }
}
