/*
 * Shows a paged, filterable list of payslips and turns view-model events into UI updates and
 * document handling. OnCreateView wires the recycler and adapter, builds a load-more footer, binds
 * adapter properties and commands to the view model, and then subscribes to recycler and
 * view-model events; OnDestroyView detaches them again. Reaching the end of the list calls
 * OnLoadMore, which asks the view model for another page unless paging has ended or a filter is
 * active, and MorePayslipsAdded records whether more pages remain. Download events show toasts,
 * clear the adapter's downloading state and pass the Base64 document to the inherited
 * StoreAndHandleDocument.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.Model;
using MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels;
using MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events;
using MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.Payslips;
using MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Listeners;
using MeltaVo.Droid.Source.Helpers;
using System;
using Xamarin.Essentials;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments
{
    [Register("meltavo.droid.source.fragments.finance.tabfragments.PayslipsFragment")]
    public class PayslipsFragment : FinanceDocumentDownloadingFragment<PayslipsSubViewModel>, IInitiallyLoadableFragment
    {
        /// <summary>
        /// Fallback file name, used when a downloaded document arrives without a name.
        /// </summary>
        private const string DownloadedFileName = "loonstrook.pdf";

        /// <summary>
        /// Message keys returned to the base class through the two overrides below, for asking for
        /// permission and for reporting a refusal.
        /// </summary>
        private const string AskForPermissionRightsMessageKey = "payslips.askforpermissions.message";
        private const string NoPermissionRightsMessageKey = "payslips.nopermissionsgranted.message";


        private Controls.DynamicRecyclerView _dynamicRecyclerView;
        private PayslipsRecyclerAdapter _adapter;
        /// <summary>
        /// Footer row shown at the end of the list while another page is fetched; the adapter and
        /// the recycler both hold it.
        /// </summary>
        private View _loadMoreView;
        private AppCompatTextView _loadingMoreTextView;
        private LinearLayoutManager _layoutManager;
        private LinearLayout _removeFilterButton;

        /// <summary>
        /// Set once the view model reports no further pages, and cleared again by a swipe refresh;
        /// while it is true, OnLoadMore hides the footer instead of loading.
        /// </summary>
        private bool _moreLoadingEnded;
        /// <summary>
        /// Backing fields for the IsFiltered and LoadMoreDisabled properties, which are set through
        /// bindings.
        /// </summary>
        private bool _isFiltered;
        private bool _loadMoreDisabled;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The order matters: SetupLoadingMore needs the recycler and adapter created here, and
            // InitiateBindings binds the footer's text view created in SetupLoadingMore.
            SetupDynamicRecycler();

            _removeFilterButton = RootView.FindViewById<LinearLayout>(Resource.Id.payslips_removeFilter_layout);
            _removeFilterButton.Click += OnRemoveFilterButtonClick;

            SetupLoadingMore();

            InitiateBindings();
            AttachHandlers();
            return RootView;
        }

        public override int LayoutResource => Resource.Layout.fragment_finance_payslips;

        private void SetupDynamicRecycler()
        {
            _dynamicRecyclerView = RootView.FindViewById<Controls.DynamicRecyclerView>(Resource.Id.payslipsFragment_dynamicRecyclerView);
            _adapter = new PayslipsRecyclerAdapter(Context);
            _dynamicRecyclerView.SetAdapter(_adapter);

            _layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            _dynamicRecyclerView.SetLayoutManager(_layoutManager);

            SetupThemedRefresher(_dynamicRecyclerView);
        }

        private void AttachHandlers()
        {
            _dynamicRecyclerView.OnSwipeRefresh += OnSwipeRefreshToggled;

            // Events are subscribed only when the view model really is a PayslipsSubViewModel.
            if (ViewModel is PayslipsSubViewModel viewModel)
            {
                viewModel.OnFinishedLoadingMorePayslips += MorePayslipsAdded;
                viewModel.OnDownloadingStateChanged += OnDocumentDownloadingStateChange;
                viewModel.OnDocumentDownloaded += OnDocumentDownloaded;
                viewModel.OnDocumentDownloadFailed += OnDocumentDownloadFailed;
            }
        }

        private void DetachHandlers()
        {
            // Mirrors AttachHandlers and also clears the load-more listener, so a destroyed view
            // holds no callbacks into this fragment.
            _removeFilterButton.Click -= OnRemoveFilterButtonClick;

            _dynamicRecyclerView.OnSwipeRefresh -= OnSwipeRefreshToggled;
            _dynamicRecyclerView.SetLoadMoreListener(null);

            if (ViewModel is PayslipsSubViewModel viewModel)
            {
                viewModel.OnFinishedLoadingMorePayslips -= MorePayslipsAdded;
                viewModel.OnDownloadingStateChanged -= OnDocumentDownloadingStateChange;
                viewModel.OnDocumentDownloaded -= OnDocumentDownloaded;
                viewModel.OnDocumentDownloadFailed -= OnDocumentDownloadFailed;
            }
        }

        private void OnSwipeRefreshToggled(object sender, EventArgs e)
        {
            // A refresh is refused while a filter is active; setting IsRefreshing to false stops
            // the spinner through its binding to the recycler.
            if (ViewModel.IsFiltered)
            {
                ViewModel.IsRefreshing = false;
                return;
            }

            // Restarts paging from scratch: the end flag is cleared and the footer is
            // re-registered before the reload runs.
            _moreLoadingEnded = false;
            _loadMoreView.Visibility = ViewStates.Visible;
            _dynamicRecyclerView?.ReEnableLoadMore(_loadMoreView);
            ViewModel?.ReloadCommand?.Execute();
        }

        private void InitiateBindings()
        {
            var set = this.CreateBindingSet<PayslipsFragment, PayslipsSubViewModel>();

            set
                .Bind(_adapter)
                .For(adapter => adapter.Payslips)
                .To(vm => vm.FinanceItems);

            set
                .Bind(_adapter)
                .For(adapter => adapter.DownloadCommand)
                .To(vm => vm.OpenDocumentCommand);

            set
                .Bind(_adapter)
                .For(adapter => adapter.ShareDocumentCommand)
                .To(vm => vm.ShareDocumentCommand);

            set
                .Bind(_adapter)
                .For(adapter => adapter.SharePayslipAnalyticsCommand)
                .To(vm => vm.SharePayslipCommand);

            set
                .Bind(_adapter)
                .For(adapter => adapter.LastRefreshedMessage)
                .To(vm => vm.LastRefreshedText);

            // The last-refreshed time is hidden whenever the list is filtered.
            set
                .Bind(_adapter)
                .For(adapter => adapter.HideRefreshTime)
                .To(vm => vm.IsFiltered);

            set
                .Bind(_dynamicRecyclerView)
                .For(rf => rf.IsRefreshing)
                .To(vm => vm.IsRefreshing);

            set.Bind(this).For(fr => fr.OpenDocumentTitle).To(vm => vm.OpenDocumentTitle);
            set.Bind(_loadingMoreTextView).For(View => View.Text).To(vm => vm.LoadingMoreText);

            // These two bindings drive the property setters below, which switch swipe refresh and
            // load-more on or off.
            set.Bind(this).For(prop => prop.IsFiltered).To(viewModel => viewModel.IsFiltered);
            set.Bind(this).For(prop => prop.LoadMoreDisabled).To(viewModel => viewModel.LoadMoreDisabled);

            set.Apply();
        }

        public bool IsFiltered 
        {
            get => _isFiltered;
            set
            {
                _isFiltered = value;
                // Swipe refresh is disabled while filtered.
                _dynamicRecyclerView.SwipeRefreshEnabled = !IsFiltered;
                if(_adapter != null)
                {
                    // Load-more stays on only when the list is unfiltered and the view model
                    // allows paging. For example, IsFiltered false with LoadMoreDisabled true
                    // gives false. Both setters compute the same value, so whichever binding fires
                    // last decides.
                    _adapter.LoadMoreEnabled = !IsFiltered && !ViewModel.LoadMoreDisabled;
                }
            }
        }

        public bool LoadMoreDisabled 
        { 
            get => _loadMoreDisabled;
            set 
            { 
                _loadMoreDisabled = value; 
                if(_adapter != null)
                {
                    _adapter.LoadMoreEnabled = !IsFiltered && !ViewModel.LoadMoreDisabled;                
                }
            } 
        }

        private void OnDocumentDownloadingStateChange(object sender, FinanceDocumentDownloadingStateChangedEventArgs args)
        {
            if (args.IsDownloadingDocument)
            {
                var text = ViewModel.DownloadingDocumentText;
                // A document that is still being prepared gets its own message instead of the
                // downloading text.
                if (args.IsPreparingDocument)
                {
                    text = ViewModel.PreparingDocumentText;
                }

                Toast.MakeText(Activity, text, ToastLength.Short).Show();
            }
            else
            {
                // Once downloading stops, the adapter's per-item downloading state is cleared.
                _adapter.RemoveDownloadingState();
            }
        }

        private void OnDocumentDownloaded(object sender, FinanceDocumentDownloadedEventArgs args)
        {
            // An empty payload is ignored here, and the adapter keeps its downloading state until
            // a state change or failure event clears it.
            if (!string.IsNullOrEmpty(args.DocumentBase64))
            {
                _adapter.RemoveDownloadingState();
                // A name of "Week 12" becomes "Week 12.pdf"; a null or empty name falls back to
                // DownloadedFileName.
                var fileName = string.IsNullOrEmpty(args.DocumentName) ? DownloadedFileName : args.DocumentName + ".pdf";
                StoreAndHandleDocument(fileName, args.DocumentBase64, ViewModel.ShouldOpenDocument);
            }
        }

        protected override string GetAskForPermissionRightsMessageKey()
        {
            return AskForPermissionRightsMessageKey;
        }

        protected override string GetNoPermissionRightsMessageKey()
        {
            return NoPermissionRightsMessageKey;
        }

        private void OnDocumentDownloadFailed(object sender, EventArgs e)
        {
            _adapter.RemoveDownloadingState();
        }

        private void OnRemoveFilterButtonClick(object sender, EventArgs e)
        {
            ViewModel.RemoveFilter();
        }

        public override void OnDestroyView()
        {
             DetachHandlers();
             base.OnDestroyView();
        }

        public void ApplyPayslipsFilter(PaymentWeek week)
        {  
           // Filtering is started in the view model; the IsFiltered binding then disables refresh
           // and load-more here.
           ViewModel.StartFiltering(week);
        }

        public void LoadInitialDataWhenNecessary()
        {
            // Can be called before a view model is attached; in that case it does nothing.
            if (ViewModel is null)
                return;
            
            // Hides the footer while filtered so no spinner shows under a filtered list.
            if(_loadMoreView != null && ViewModel.IsFiltered)
            {
                _loadMoreView.Visibility = ViewStates.Gone;
            }

            // The initial load runs only once; later calls only adjust the footer.
            if (!ViewModel.LoadedDataOnce)
            {
                ViewModel.InitialLoadCommand.Execute();
            }
        }

        private void SetupLoadingMore()
        {
            LayoutInflater inflater = LayoutInflater.From(Context);
            // Inflated with the recycler as parent so it gets the right layout parameters, but not
            // attached to it; the recycler and adapter manage it.
            _loadMoreView = inflater.Inflate(Resource.Layout.fragment_loading_more, _dynamicRecyclerView, false);
            _loadingMoreTextView = _loadMoreView.FindViewById<AppCompatTextView>(Resource.Id.fragmentLoadingMore_textView);
            _dynamicRecyclerView?.ReEnableLoadMore(_loadMoreView);
            _adapter.CustomLoadMoreView = _loadMoreView;

            // Stays hidden until OnLoadMore decides a page should actually be fetched.
            _loadMoreView.Visibility = ViewStates.Gone;
            _dynamicRecyclerView?.SetLoadMoreListener(new PayslipsLoadMoreListener(OnLoadMore));
        }

        private void OnLoadMore()
        {
            // Each trigger either starts a fetch with the footer shown or hides the footer when
            // paging has ended or a filter is active.
            if(!_moreLoadingEnded && !ViewModel.IsFiltered)
            {
                _loadMoreView.Visibility = ViewStates.Visible;
                ExecuteLoadMore();
            }
            else
            {
                _loadMoreView.Visibility = ViewStates.Gone;
            }
        }

        private void ExecuteLoadMore()
        {   
            // Skipped while a fetch is already running, so repeated triggers from scrolling start
            // only one request at a time.
            if (!ViewModel.IsFetchingMoreMessages)
            {
                ViewModel.LoadMoreCommand?.Execute();
            }
        }

        private void MorePayslipsAdded(object sender, FinanceMoreResultsLoadedEventArgs e)
        {
            if (e.Succeeded)
            {
                // A successful page that has more to follow changes nothing, so the next scroll
                // can fetch again.
                if (!e.HasMoreToLoad)
                {
                    _moreLoadingEnded = true;
                    ApplyLoadingEnded();
                }
            }
            else
            {
                // On failure the end flag stays unset, so a later scroll can retry.
                ApplyFailedLoadingMore(e.StatusMessage);
            }
        }

        private void ApplyFailedLoadingMore(string message)
        {
            // Takes the footer out and puts it back, telling the adapter about the removal and
            // insertion at the end position. This resets the recycler's load-more state for a
            // retry, and the footer is then hidden until the next trigger.
            _dynamicRecyclerView.DisableLoadMore();
            _adapter.NotifyItemRemoved(_adapter.ItemCount);
            _dynamicRecyclerView.ReEnableLoadMore(_loadMoreView);
            _adapter.NotifyItemInserted(_adapter.ItemCount);
            _loadMoreView.Visibility = ViewStates.Gone;
        }

        private void ApplyLoadingEnded()
        {
            // Load-more stays off until a swipe refresh calls ReEnableLoadMore again.
            _dynamicRecyclerView.DisableLoadMore();
            _loadMoreView.Visibility = ViewStates.Gone;
        }
    }
}
