/*
 * Drives the view model with a one-second tick while this jobs overview tab is on screen. A
 * System.Timers.Timer is built when the view is created and calls the view model's OnTimerElapsed
 * on each tick. OnPause stops it and OnResume starts it again. Its own binding links the empty
 * view's button to the view model's command.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Droid.Code.Common.TabBar;

namespace MeltaVo.Droid.Code.Go
{
    [Register("meltavo.droid.code.go.GoJobOverviewFragment")]
    public class GoJobOverviewFragment : GoJobsListBaseFragment<GoJobOverviewSubViewModel>
    {
        private System.Timers.Timer _timer;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The view can be created more than once for the same fragment. Without this teardown
            // the old timer would keep running and stay subscribed, and the view model would get
            // two ticks a second.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= OnTimerElapsed;
                _timer.Dispose();
            }

            _timer = new System.Timers.Timer(1000);
            if (_timer is not null)
            {
                _timer.Elapsed += OnTimerElapsed;
                _timer.Start();
            }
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
        /// Called by the base OnCreateView after _emptyView has been created, so its TextButton can
        /// be bound here.
        /// </summary>
        protected override void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<GoJobOverviewFragment, GoJobOverviewSubViewModel>();
            bindingSet.Bind(_emptyView.TextButton).For(v => v.ClickCommand).To(vm => vm.EmptyViewClickedCommand);
            bindingSet.Apply();
        }

        /// <summary>
        /// No SynchronizingObject is set, so Elapsed is raised on a thread-pool thread and the view
        /// model is called from there, not from the UI thread.
        /// </summary>
        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            ViewModel?.OnTimerElapsed();
        }
    }
}
