/*
 * Holds the views of one payslip row and forwards share and download taps to callbacks supplied by
 * the adapter. Each tap passes the DocumentId that the adapter stored when it bound the row. The
 * adapter switches between the action buttons and a progress indicator with EnsureLoadingState,
 * and it enables or disables the buttons with EnsureClickableState. Click handlers are attached
 * once in the constructor and detached in Dispose.
 */
using Android.Runtime;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Model;
using MeltaVo.Droid.Source.Controls;
using System;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.Payslips
{
    public class PayslipViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Receives DocumentId when the download button is tapped; it comes from the constructor's
        /// openClickAction argument.
        /// </summary>
        private Action<long> mDownloadClickAction;
        private Action<long> mShareClickAction;

        /// <summary>
        /// Set by the adapter at bind time and not read anywhere else in this class.
        /// </summary>
        private Payslip _item;

        public PayslipViewHolder(View view, Action<long> openClickAction, Action<long> shareClickAction) : base(view)
        {
            ShareButtonWrapper = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutPayslipsReportingShareButtonWrapper);
            DownloadButtonWrapper = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutPayslipsDownloadButtonWrapper);
            ShareButton = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutPayslipsShareButton);
            DownloadButton = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutPayslipsDownloadButton);

            TitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.TextViewPayslipsReportingTitle);
            ProgressBar = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutPayslipsProgressbarIconWrapper);

            ShareIcon = view.FindViewById<ImageView>(Resource.Id.ImageViewPayslipsShareButtonIcon);
            DownloadIcon = view.FindViewById<ImageView>(Resource.Id.ImageViewPayslipsDownloadButtonIcon);
            RefreshTimeLayout = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutPayslipsReportingRefreshTimeWrapper);
            RefreshTimeTextView = view.FindViewById<SmallTextView>(Resource.Id.TextViewPayslipsReportingRefreshTime);
            SeperatorWrapper = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutPayslipsProgressbarSeperatorWrapper);

            mDownloadClickAction = openClickAction;
            mShareClickAction = shareClickAction;

            // Handlers are wired only after all views are looked up, because SetHandlers checks
            // the looked-up buttons for null.
            SetHandlers();
        }

        private void SetHandlers ()
        {
            // Both buttons must be found, otherwise neither handler is attached and taps on the
            // row do nothing.
            if (ShareButton != null && DownloadButton != null)
            {
                ShareButton.Click += OnShareClick;
                DownloadButton.Click += OnDownloadClick;
            }
        }

        private void OnDownloadClick(object sender, EventArgs e)
        {
            // DocumentId holds the value from the most recent bind, so a recycled holder reports
            // the payslip it currently shows.
            mDownloadClickAction?.Invoke(this.DocumentId);
        }

        private void OnShareClick(object sender, EventArgs e)
        {
            mShareClickAction?.Invoke(this.DocumentId);
        }

        /// <summary>
        /// When isDownLoading is true, only the progress wrapper is visible and the share, download
        /// and separator wrappers are gone; false gives the reverse.
        /// </summary>
        public void EnsureLoadingState(bool isDownLoading)
        {
            ShareButtonWrapper.Visibility = isDownLoading ? ViewStates.Gone : ViewStates.Visible; 
            ProgressBar.Visibility = isDownLoading ? ViewStates.Visible : ViewStates.Gone;
            DownloadButtonWrapper.Visibility = isDownLoading ? ViewStates.Gone : ViewStates.Visible;
            SeperatorWrapper.Visibility = isDownLoading ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Disabled buttons stay visible but ignore taps. The adapter passes false to every row
        /// while any download is marked, so only one download can be started at a time.
        /// </summary>
        public void EnsureClickableState(bool clickEnabled)
        {
            ShareButton.Enabled = clickEnabled;
            DownloadButton.Enabled = clickEnabled;
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only on a managed dispose, and only when a download callback
            // was supplied.
            if (disposing && (mDownloadClickAction != null))
            {
                ShareButton.Click -= OnShareClick;
                DownloadButton.Click -= OnDownloadClick;
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// Set in OnBindItemViewHolder and handed to both click callbacks as the lookup key.
        /// </summary>
        public long DocumentId { get; set; }

        public LinearLayout ShareButtonWrapper { get; private set; }
        public LinearLayout DownloadButtonWrapper { get; private set; }

        public LinearLayout ShareButton { get; private set; }
        public LinearLayout DownloadButton { get; private set; }   

        public AppCompatTextView TitleTextView { get; private set; }
        public LinearLayout ProgressBar { get; private set; }

        public ImageView ShareIcon { get; private set; }
        public ImageView DownloadIcon { get; private set; }   
        
        public LinearLayout RefreshTimeLayout { get; private set; }
        public SmallTextView RefreshTimeTextView { get; private set; }
        public LinearLayout SeperatorWrapper { get; private set; }

        public Payslip Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
            }
        }
    }
}
