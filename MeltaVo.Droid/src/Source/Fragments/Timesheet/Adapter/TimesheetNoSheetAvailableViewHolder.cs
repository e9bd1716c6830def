/*
 * Shows a no-sheets layout, an inline progress bar and a status card, and keeps the layout's
 * visibility in step with the fragment's OnAvailableTimeSheetChanged event. The constructor finds
 * the views and then subscribes to that event when a fragment is given. Dispose removes the
 * subscription so the fragment no longer holds this holder through its event. IsRefreshingInline
 * and LastServiceStatus are set by callers, and the IsRefreshingInline setter also shows or hides
 * the progress bar.
 */
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Source.Controls;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace MeltaVo.Droid.Source.Fragments.Timesheet.Adapter
{
    public class TimesheetNoSheetAvailableViewHolder : RecyclerView.ViewHolder
    {
        private TimeSheetOverviewFragment _fragment;

        /// <summary>
        /// Starts false, but the progress bar keeps its layout-defined visibility until the
        /// IsRefreshingInline setter first runs.
        /// </summary>
        bool _isRefreshingInline = false;

        public LinearLayout NoSheetAvailableLayout { get; set; }
        public BrandedProgressBar ProgressBar { get; set; }
        public ImageView InlineStatusCardImageView { get; set; }
        public AppCompatTextView InlineStatusCardTextView { get; set; }
        public bool IsRefreshingInline
        {
            get { return _isRefreshingInline; }
            set
            {
                _isRefreshingInline = value;

                // The flag is stored even if the progress bar was not found, so a later read still
                // reflects the last value set.
                if (ProgressBar != null)
                    ProgressBar.Visibility = _isRefreshingInline ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public ServiceStatus LastServiceStatus { get; set; }

        public TimesheetNoSheetAvailableViewHolder(View inflatedView, TimeSheetOverviewFragment fragment) : base(inflatedView)
        {
            _fragment = fragment;
            FindAllViews(inflatedView);
            AttachEventHandlers();
        }

        private void OnAvailableTimeSheetChanged(object sender, bool sheetAvailable)
        {
            // A true argument makes the layout Visible and false removes it with Gone.
            if (NoSheetAvailableLayout != null)
                NoSheetAvailableLayout.Visibility = sheetAvailable ? ViewStates.Visible : ViewStates.Gone;
        }

        private void FindAllViews(View inflatedView)
        {
            NoSheetAvailableLayout = inflatedView.FindViewById<LinearLayout>(Resource.Id.item_listitem_no_sheets_available);
            ProgressBar = inflatedView.FindViewById<BrandedProgressBar>(Resource.Id.timesheet_overview_progressview);
            InlineStatusCardImageView = inflatedView.FindViewById<ImageView>(Resource.Id.timesheet_overview_status_card_imageview);
            InlineStatusCardTextView = inflatedView.FindViewById<AppCompatTextView>(Resource.Id.timesheet_overview_status_card_textview);
        }

        private void AttachEventHandlers()
        {
            // A null fragment means no subscription, and DetachEventHandlers checks the same
            // condition so the pair stays balanced.
            if (_fragment != null)
                _fragment.OnAvailableTimeSheetChanged += OnAvailableTimeSheetChanged;
        }
        private void DetachEventHandlers()
        {
            if (_fragment != null)
                _fragment.OnAvailableTimeSheetChanged -= OnAvailableTimeSheetChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DetachEventHandlers();
            
            base.Dispose(disposing);
        }
    }
}
