/*
 * Binds a list of Payslip items into rows inflated from payslips_item_layout and turns row taps
 * into download or share requests. A tap looks up the payslip by DocumentId and marks its index as
 * the downloading position. Marking redraws the list, showing a progress indicator on that row and
 * disabling the buttons of every row. The adapter then executes DownloadCommand or
 * ShareDocumentCommand. Only the first row shows the last-refreshed message, so changes to that
 * message or to HideRefreshTime refresh row 0 alone. Header support is stubbed out, and no header
 * rows are produced.
 */
using Android.Content;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.Commands;
using MeltaVo.Core.Model;
using System.Collections.Generic;
using System.Linq;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.Payslips
{
    public class PayslipsRecyclerAdapter : DocumentDownloadingRecyclerAdapter
    {
        private LayoutInflater mLayoutInflater;
        private List<Payslip> mPayslips;
        private string mLastRefreshedMessage = string.Empty;
        private bool mHideRefreshTime = false;

        public PayslipsRecyclerAdapter(Context context) : base()
        {
            mLayoutInflater = LayoutInflater.From(context);
            mPayslips = new List<Payslip>();
        }

        /// <summary>
        /// Assigning replaces the list and redraws all rows; changes made in place to the returned
        /// list are not signalled.
        /// </summary>
        public List<Payslip> Payslips
        {
            get
            {
                return mPayslips;
            }
            set
            {
                mPayslips = value;
                NotifyDataSetChanged();
            }
        }

        public bool HideRefreshTime
        {
            get
            {
                return mHideRefreshTime;
            }
            set
            {
                mHideRefreshTime = value;
                // Row 0 is the only row that shows refresh time, so only it is refreshed; with no
                // items, nothing is notified.
                if (AdapterItemCount > 0)
                {
                    NotifyItemChanged(0);
                }
            }
        }

        public string LastRefreshedMessage
        {
            get
            {
                return mLastRefreshedMessage;
            }
            set
            {
                mLastRefreshedMessage = value;
                if (AdapterItemCount > 0)
                {
                    NotifyItemChanged(0);
                }
            }
        }

        /// <summary>
        /// A null list counts as zero items.
        /// </summary>
        public override int AdapterItemCount => Payslips?.Count ?? 0;

        public IMvxCommand SharePayslipAnalyticsCommand { get; set; }

        public override int GetItemViewType(int position)
        {
            return base.GetItemViewType(position);
        }

        void OnOpenPayslipButtonClicked(long documentId)
        {
           // If no payslip in the current list has this id, the tap is ignored and no row is
           // marked.
           Payslip payslip = Payslips.FirstOrDefault(x => x.DocumentId == documentId);
            if (payslip != null)
            {
               // FindIndex returns the first match, the same item FirstOrDefault found; if ids
               // repeat, the first such row is marked.
               var downloadingPosition =  Payslips.FindIndex(x => x.DocumentId == documentId);
                // The row is marked before the command runs, so the progress indicator and
                // disabled buttons appear even when CanExecute is false. They remain until the
                // position is reset, for example through RemoveDownloadingState.
                SetDownloadingPosition(downloadingPosition);

                if (DownloadCommand != null && DownloadCommand.CanExecute(payslip))
                {
                    DownloadCommand.Execute(payslip);
                }
            }
        }

        void OnSharePayslipButtonClicked(long documentId)
        {
            Payslip payslip = Payslips.FirstOrDefault(x => x.DocumentId == documentId);
            if (payslip != null)
            {
                var downloadingPosition = Payslips.FindIndex(x => x.DocumentId == documentId);
                // Sharing uses the same downloading mark as opening, because the document has to
                // be fetched either way.
                SetDownloadingPosition(downloadingPosition);

                if (ShareDocumentCommand != null && ShareDocumentCommand.CanExecute(payslip))
                {
                    ShareDocumentCommand.Execute(payslip);
                }

                if (SharePayslipAnalyticsCommand != null)
                {
                    // Analytics receives the period label rather than the payslip, and CanExecute
                    // is not consulted.
                    SharePayslipAnalyticsCommand.Execute(payslip.PeriodvalueLabel);
                }
            }
        }

        /// <summary>
        /// Builds the same holder as OnCreateItemViewHolder from an already inflated view, with the
        /// same two callbacks.
        /// </summary>
        public override RecyclerView.ViewHolder GetViewHolder(View view)
        {
            return new PayslipViewHolder(view,
                OnOpenPayslipButtonClicked, 
                OnSharePayslipButtonClicked);
        }

        public override RecyclerView.ViewHolder OnCreateItemViewHolder(ViewGroup parent)
        {
            // Inflated without attaching, because the RecyclerView attaches the row itself.
            var view = mLayoutInflater.Inflate(Resource.Layout.payslips_item_layout, parent, false);
            return new PayslipViewHolder(view, 
                OnOpenPayslipButtonClicked, 
                OnSharePayslipButtonClicked);
        }

        public override void OnBindItemViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            // Positions past the end of the list are left unbound.
            if (position >= Payslips.Count)
                return;

            Payslip payslip = Payslips[position];
            if (payslip != null && viewHolder is PayslipViewHolder payslipViewHolder)
            {
                payslipViewHolder.TitleTextView.Text = payslip.PeriodvalueLabel;
                payslipViewHolder.RefreshTimeTextView.Text = LastRefreshedMessage;
                payslipViewHolder.DocumentId = payslip.DocumentId;
                // Refresh time is shown only in row 0, and there only when HideRefreshTime is
                // false.
                payslipViewHolder.RefreshTimeLayout.Visibility = position == 0 ? 
                    (HideRefreshTime ? ViewStates.Gone : ViewStates.Visible) : ViewStates.Gone;

                // Example: with DownloadingPosition 2, row 2 shows the progress indicator and
                // every row, including 2, has disabled buttons. With -1, no row is loading and all
                // buttons are enabled.
                bool isCurrentlyDownloading = position == DownloadingPosition;
                bool hasAnyIsDownloading = DownloadingPosition >= 0;

                payslipViewHolder.EnsureLoadingState(isCurrentlyDownloading);
                payslipViewHolder.EnsureClickableState(!hasAnyIsDownloading);
                payslipViewHolder.Item = payslip;
            }
        }

        /// <summary>
        /// Every position gets header id 0, and OnCreateHeaderViewHolder returns null, because this
        /// list has no headers.
        /// </summary>
        public override long GenerateHeaderIdForPosition(int position)
        {
            return 0;
        }

        public override RecyclerView.ViewHolder OnCreateHeaderViewHolder(ViewGroup parent)
        {
            return null;
        }

        public override void OnBindHeaderViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            /* We have no header, do nothing. */
        }
    }
}
