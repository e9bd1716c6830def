/*
 * Holds the views of one annual statement row and turns its share and preview button clicks into
 * callbacks that carry the row's document id. The adapter sets DocumentId and Item while binding,
 * then calls EnsureLoadingState and EnsureClickableState to switch the row between its buttons and
 * a loading indicator. Click handlers are attached in the constructor and detached in Dispose.
 */
using System;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Model;
using MeltaVo.Droid.Source.Controls;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.AnnualStatements
{
    public class AnnualStatementViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Callbacks supplied by the adapter; either may be null, in which case the matching click
        /// does nothing.
        /// </summary>
        Action<long> mDownloadClickAction;
        Action<long> mShareClickAction;

        /// <summary>
        /// Looks up every child view once so binding can reuse them; the preview button is wired to
        /// openClickAction, which is stored as the download action.
        /// </summary>
        public AnnualStatementViewHolder(View view, Action<long> openClickAction, Action<long> shareClickAction) : base(view)
        {
            ShareButtonWrapper = view.FindViewById<LinearLayout>(Resource.Id.buttonShareWrapper);
            DownloadButtonWrapper = view.FindViewById<LinearLayout>(Resource.Id.buttonPreviewWrapper);

            ShareButton = view.FindViewById<LinearLayout>(Resource.Id.shareButton);
            DownloadButton = view.FindViewById<LinearLayout>(Resource.Id.previewButton);

            TitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.title_textview);

            ProgressBar = view.FindViewById<LinearLayout>(Resource.Id.loadingWrapper);

            ShareIcon = view.FindViewById<ImageView>(Resource.Id.shareIcon);
            DownloadIcon = view.FindViewById<ImageView>(Resource.Id.previewIcon);

            RefreshTimeLayout = view.FindViewById<LinearLayout>(Resource.Id.refreshTimeTextWrapper);
            RefreshTimeTextView = view.FindViewById<SmallTextView>(Resource.Id.refreshTimeText);

            SeperatorWrapper = view.FindViewById<LinearLayout>(Resource.Id.seperatorWrapper);

            mDownloadClickAction = openClickAction;
            mShareClickAction = shareClickAction;

            ShareButton.Click += OnShareClick;
            DownloadButton.Click += OnDownloadClick;
        }

        void OnDownloadClick(object sender, EventArgs e)
        {
            // Sends the DocumentId assigned at the last bind, so a click reports whichever
            // statement the recycled row currently shows.
            mDownloadClickAction?.Invoke(DocumentId);
        }

        void OnShareClick(object sender, EventArgs e)
        {
            mShareClickAction?.Invoke(DocumentId);
        }

        /// <summary>
        /// Stays 0 until the adapter assigns it during binding.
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

        AnnualStatement _item;
        public AnnualStatement Item
        {
            get => _item;
            set
            {
                _item = value;
            }
        }

        /// <summary>
        /// With isDownLoading true, the share and preview wrappers and the separator are hidden and
        /// the loading wrapper is shown; false does the reverse, so after each call only one of the
        /// two states is visible.
        /// </summary>
        public void EnsureLoadingState(bool isDownLoading)
        {
            ShareButtonWrapper.Visibility = isDownLoading ? ViewStates.Gone : ViewStates.Visible;
            ProgressBar.Visibility = isDownLoading ? ViewStates.Visible : ViewStates.Gone;
            DownloadButtonWrapper.Visibility = isDownLoading ? ViewStates.Gone : ViewStates.Visible;
            SeperatorWrapper.Visibility = isDownLoading ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Enables or disables both buttons together without changing their visibility.
        /// </summary>
        public void EnsureClickableState(bool clickEnabled)
        {
            ShareButton.Enabled = clickEnabled;
            DownloadButton.Enabled = clickEnabled;
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the constructor's click subscriptions before the base disposal so the
            // buttons stop calling into this holder.
            if (disposing)
            {
                if (mDownloadClickAction != null)
                {
                    ShareButton.Click -= OnShareClick;
                    DownloadButton.Click -= OnDownloadClick;
                }
            }

            base.Dispose(disposing);
        }
    }
}
