/*
 * Shows a refreshable list of annual statements and turns the sub view model's download events
 * into on-screen feedback and file storage. OnCreateView finds the recycler view and swipe
 * refresher, attaches the adapter, binds both to the view model and then subscribes to three
 * download events, which OnDestroyView removes again. While a download runs a short toast appears,
 * and once Base64 content arrives the adapter's downloading state is cleared and the inherited
 * StoreAndHandleDocument saves it under a fixed file name. The host can call
 * LoadInitialDataWhenNecessary to trigger the first load only if the view model has not loaded
 * yet.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels;
using MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events;
using MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.AnnualStatements;
using MeltaVo.Droid.Source.Layouts;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments
{
    [Register("meltavo.droid.source.fragments.finance.tabfragments.AnnualStatementsFragment")]
    public class AnnualStatementsFragment : FinanceDocumentDownloadingFragment<AnnualStatementsSubViewModel>,
        IInitiallyLoadableFragment
    {
        public override int LayoutResource => Resource.Layout.partial_viewpager_with_title_intro_and_vertical_recyclerview;

        AndroidX.RecyclerView.Widget.RecyclerView mRecyclerView;
        AnnualStatementsRecyclerAdapter mAdapter;
        MvxSwipeRefreshLayout mRefresher;

        const string DownloadedFileName = "jaaropgave.pdf";

        const string AskForPermissionRightsMessageKey = "annuals.askforpermissions.message";
        const string NoPermissionRightsMessageKey = "annuals.nopermissionsgranted.message";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // RootView is read right after this call, so the base call has to come first.
            base.OnCreateView(inflater, container, savedInstanceState);

            mRecyclerView = RootView.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.fragment_viewpager_title_intro_vertical_recycler_recyclerview);
            ApplyVerticalLayoutManager(mRecyclerView);

            mRefresher = RootView.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.fragment_viewpager_title_intro_vertical_recycler_swiperefreshlayout);
            mAdapter = new AnnualStatementsRecyclerAdapter(Context);
            mRecyclerView.SetAdapter(mAdapter);

            // Bindings target mAdapter and mRefresher, so both must already be assigned before the
            // binding set is applied.
            InitiateBindings();
            SetupThemedRefresher(mRefresher, ViewModel.ReloadCommand);

            // Each OnCreateView adds one handler per event; OnDestroyView removes them, otherwise
            // a recreated view would add a second handler and each event would be handled twice.
            ViewModel.OnDocumentDownloaded += OnDocumentDownloaded;
            ViewModel.OnDocumentDownloadFailed += OnDocumentDownloadFailed;
            ViewModel.OnDownloadingStateChanged += OnDocumentDownloadingStateChange;

            return RootView;
        }

        #region Bindings

        void InitiateBindings()
        {
            var set = this.CreateBindingSet<AnnualStatementsFragment, AnnualStatementsSubViewModel>();

            // The adapter receives the item list plus the view model's open, share and analytics
            // commands, so taps in a row are routed back to the view model.
            set.Bind(mAdapter).For(ad => ad.AnnualStatements).To(vm => vm.FinanceItems);
            set.Bind(mAdapter).For(ad => ad.DownloadCommand).To(vm => vm.OpenDocumentCommand);
            set.Bind(mAdapter).For(ad => ad.ShareDocumentCommand).To(vm => vm.ShareDocumentCommand);
            set.Bind(mAdapter).For(ad => ad.ShareAnnualStatementAnalyticsCommand).To(vm => vm.ShareAnnualStatementCommand);
            set.Bind(mAdapter).For(ad => ad.LastRefreshedMessage).To(vm => vm.LastRefreshedText);

            // The spinner follows IsRefreshing, so the view model decides when refreshing ends.
            set.Bind(mRefresher).For(rf => rf.Refreshing).To(vm => vm.IsRefreshing);

            set.Bind(this).For(fr => fr.OpenDocumentTitle).To(vm => vm.OpenDocumentTitle);

            set.Apply();
        }

        #endregion

        #region Event handlers

        void OnDocumentDownloadingStateChange(object sender, FinanceDocumentDownloadingStateChangedEventArgs args)
        {
            // With IsDownloadingDocument and IsPreparingDocument both true the toast shows
            // PreparingDocumentText, with only the first true it shows DownloadingDocumentText,
            // and with the first false no toast appears and only the adapter's downloading state
            // is cleared.
            if (args.IsDownloadingDocument)
            {
                string text = ViewModel.DownloadingDocumentText;

                if (args.IsPreparingDocument)
                {
                    text = ViewModel.PreparingDocumentText;
                }

                Toast.MakeText(Activity, text, ToastLength.Short).Show();
            }
            else
            {
                mAdapter.RemoveDownloadingState();
            }
        }

        void OnDocumentDownloaded(object sender, FinanceDocumentDownloadedEventArgs args)
        {
            // Null or empty content is ignored entirely, so this handler then leaves the adapter's
            // downloading state as it is.
            if (!string.IsNullOrEmpty(args.DocumentBase64))
            {
                mAdapter.RemoveDownloadingState();

                // ShouldOpenDocument is read at delivery time and passed on with the fixed file
                // name.
                StoreAndHandleDocument(DownloadedFileName, args.DocumentBase64, ViewModel.ShouldOpenDocument);
            }
        }

        /// <summary>
        /// Supplies the fixed key the base class asks for when it needs the permission request
        /// text.
        /// </summary>
        protected override string GetAskForPermissionRightsMessageKey()
        {
            return AskForPermissionRightsMessageKey;
        }

        protected override string GetNoPermissionRightsMessageKey()
        {
            return NoPermissionRightsMessageKey;
        }

        void OnDocumentDownloadFailed(object sender, EventArgs e)
        {
            mAdapter.RemoveDownloadingState();
        }

        #endregion

        #region Destroying

        /// <summary>
        /// The null check covers a fragment whose view was never created.
        /// </summary>
        public override void OnDestroy()
        {
            if (mRecyclerView != null)
            {
                mRecyclerView.SetAdapter(null);
            }

            base.OnDestroy();
        }

        public override void OnDestroyView()
        {
            // ViewModel may be null here, so unsubscribing is guarded.
            if (ViewModel != null)
            {
                ViewModel.OnDownloadingStateChanged -= OnDocumentDownloadingStateChange;
                ViewModel.OnDocumentDownloaded -= OnDocumentDownloaded;
                ViewModel.OnDocumentDownloadFailed -= OnDocumentDownloadFailed;
            }

            if (mRecyclerView != null)
            {
                mRecyclerView.SetAdapter(null);
            }

            base.OnDestroyView();
        }

        #endregion

        #region IInitiallyLoadableFragment

        public void LoadInitialDataWhenNecessary()
        {
            // LoadedDataOnce keeps repeated calls from reloading, and the null check skips calls
            // made before a view model is attached.
            if (ViewModel != null && !ViewModel.LoadedDataOnce)
            {
                ViewModel.InitialLoadCommand.Execute();
            }
        }

        #endregion
    }
}
