/*
 * Shows payment weeks in a vertical pull-to-refresh list fed by the view model's finance items,
 * and forwards row taps. OnCreateView builds the adapter, its two commands and the layout manager
 * before setting up bindings and the refresher, because the bindings target mAdapter and
 * mRefresher. A week-filter tap raises an event, runs the payslip command and publishes a
 * messenger message. A details tap hands its tuple straight to the view model.
 */
using System;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Model;
using MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels;
using MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.Payments;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;
using MeltaVo.Droid.Source.Layouts;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Utils;
using AndroidX.RecyclerView.Widget;


namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments
{
    public class PaymentsOverviewFragment : BaseFinanceInfoFragment<PaymentOverviewSubViewModel>, IInitiallyLoadableFragment
    {
        private RecyclerView mRecycler;
        private PaymentWeeksRecyclerAdapter mAdapter;
        private MvxSwipeRefreshLayout mRefresher;

        public override int LayoutResource => Resource.Layout.PaymentsOverviewFragmentView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Must run before the FindViewById calls below, which read RootView.
            base.OnCreateView(inflater, container, savedInstanceState);
            mRecycler = RootView.FindViewById<RecyclerView>(Resource.Id.PaymentWeeksRecyclerView);
            mAdapter = new PaymentWeeksRecyclerAdapter(Context);
            mAdapter.ShowPayslipsForWeekCommand = new MvvmCross.Commands.MvxCommand<PaymentWeek>(OnWeekPayslipFilterClicked);
            mAdapter.ShowPayslipsDetailsForWeekCommand  = new MvvmCross.Commands.MvxCommand<Tuple<string,bool>>(OnWeekPayslipDetailsClicked);
            mRecycler.SetAdapter(mAdapter);
            mRefresher = RootView.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.PaymentWeeksSwipeRefreshLayout);
            ApplyDropdownLayoutManager();

            InitiateBindings();
            // Pulling down to refresh runs the view model's ReloadCommand, while the binding set
            // up just before keeps the spinner in step with IsRefreshing.
            SetupThemedRefresher(mRefresher, ViewModel.ReloadCommand);
            return RootView;
        }

        private void ApplyDropdownLayoutManager()
        {
            DropdownLinearLayoutManager layoutManager = new DropdownLinearLayoutManager(Context);
            layoutManager.Orientation = LinearLayoutManager.Vertical;
            mRecycler.SetLayoutManager(layoutManager);
        }

        private void OnWeekPayslipFilterClicked(PaymentWeek week)
        {
            RaisePayslipFilterClicked(week);
        }

        private void OnWeekPayslipDetailsClicked(Tuple<string,bool> paymentInfo)
        {
            ViewModel.ShowPaymenDetailsCommand.Execute(paymentInfo);
        }

        private void InitiateBindings()
        {
            MvxFluentBindingDescriptionSet<PaymentsOverviewFragment, PaymentOverviewSubViewModel> set =
                this.CreateBindingSet<PaymentsOverviewFragment, PaymentOverviewSubViewModel>();

            set.Bind(mAdapter)
                .For(ad => ad.PaymentWeeks)
                .To(vm => vm.FinanceItems);

            set.Bind(mAdapter)
                .For(ad => ad.LastRefreshedMessage)
                .To(vm => vm.LastRefreshedText);

            set.Bind(mRefresher)
                .For(rf => rf.Refreshing)
                .To(vm => vm.IsRefreshing);

            // Until Apply runs, none of the bindings above take effect.
            set.Apply();
        }

        public event EventHandler<PayslipFilterOptionClickEventArgs> OnPaymentWeekPayslipFilterClicked;

        private void RaisePayslipFilterClicked(PaymentWeek week)
        {
            // Subscribers to the event are notified before the command runs and before the message
            // is published.
            OnPaymentWeekPayslipFilterClicked?.Invoke(this, new PayslipFilterOptionClickEventArgs(week));
            // The cast assumes every tapped week is a PayslipWeek; any other PaymentWeek throws
            // InvalidCastException here, and the later publish is skipped. The week number reaches
            // the command as a string.
            ViewModel.ShowPayslipCommand.Execute(((PayslipWeek)week).Week.ToString());
            // If no messenger resolves, the ?. skips publishing.
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new MvxPayslipFilterMessage(this, week));
        }

        public class PayslipFilterOptionClickEventArgs : EventArgs
        {
            public PayslipFilterOptionClickEventArgs(PaymentWeek week)
            {
                PaymentWeek = week;
            }

            public PaymentWeek PaymentWeek { get; private set; }
        }

        public void LoadInitialDataWhenNecessary()
        {
            // Does nothing while no view model is attached or after LoadedDataOnce becomes true.
            if (ViewModel != null && !ViewModel.LoadedDataOnce)
            {
                ViewModel.InitialLoadCommand.Execute();
            }
        }

        public override void OnDestroy()
        {
            // The ?. covers the case where OnCreateView never assigned mRecycler.
            mRecycler?.SetAdapter(null);
            base.OnDestroy();
        }

        public override void OnDestroyView()
        {
            mRecycler?.SetAdapter(null);
            base.OnDestroyView();
        }
    }
}
