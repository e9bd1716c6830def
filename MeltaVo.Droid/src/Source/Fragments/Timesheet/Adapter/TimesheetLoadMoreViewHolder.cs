/*
 * Drives a load-more list row that shows either a trigger button or a status area, never both. The
 * main constructor stores the texts and callback, looks up the child views, pushes the stored
 * texts into them, subscribes the button click and finally sets the initial loading state.
 * LoadElements must run first because every later step uses the views it finds. Public setters let
 * callers change the texts and switch between button and status later, and Dispose removes the
 * click subscription. The JNI constructor finds no views.
 */
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Controls;
using System;
using View = Android.Views.View;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using ViewGroup = Android.Views.ViewGroup;
using LayoutStates = Android.Views.ViewStates;

namespace MeltaVo.Droid.Source.Fragments.Timesheet.Adapter
{
    public class TimesheetLoadMoreViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Invoked on each button tap; it may be null, in which case taps are ignored.
        /// </summary>
        private Action loadMoreClicked;
        private AppCompatButton triggerButton;

        private ViewGroup statusViewGroup;
        private AppCompatTextView statusTextView;
        private BrandedProgressBar progressView;

        /// <summary>
        /// Mirrors the last value passed to SetLoadingStatus and is read back through IsLoading.
        /// </summary>
        private bool isLoading = false;

        // Stored as fields since bindings are lost when recycled
        private string buttonText = string.Empty;
        /// <summary>
        /// Kept so the status text can be re-applied through SetLoadingStatusText, just as
        /// buttonText is through SetButtonText.
        /// </summary>
        private string statusText = string.Empty;

        public TimesheetLoadMoreViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
          : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Convenience overload that starts with the button visible and the status area hidden
        /// (showLoadingState false).
        /// </summary>
        public TimesheetLoadMoreViewHolder(View inflated, string buttonText, string statusText, Action onButtonClick)
            : this(inflated, buttonText, statusText, onButtonClick, false)
        {
        }

        public TimesheetLoadMoreViewHolder(View inflated, string buttonText, string statusText, Action onButtonClick, bool showLoadingState) : base(inflated)
        {
            this.buttonText = buttonText;
            this.statusText = statusText;
            this.loadMoreClicked = onButtonClick;

            LoadElements(inflated);

            ApplySettings();
            BindHandlers();
            SetLoadingStatus(showLoadingState);
        }

        public void SetLoadingStatusText(string text)
        {
            statusText = text;
            // The field is updated even when the text view was not found, so the value is still
            // kept for a later apply.
            if(statusTextView != null) statusTextView.Text = text;
        }

        public void SetButtonText(string text)
        {
            buttonText = text;
            if (triggerButton != null) triggerButton.Text = text;
        }

        public void SetLoadingStatus(bool isLoading)
        {
            this.isLoading = isLoading;
            // Exactly one of the two areas is shown, and Gone rather than Invisible means the
            // hidden one takes no space; for example SetLoadingStatus(true) makes the status group
            // Visible and the button Gone.
            statusViewGroup.Visibility = isLoading ? LayoutStates.Visible : LayoutStates.Gone;
            triggerButton.Visibility = isLoading ? LayoutStates.Gone : LayoutStates.Visible;
        }

        public bool IsLoading { 
            get { return isLoading; }
        }

        private void LoadElements(View parent)
        {
            triggerButton = parent.FindViewById<AppCompatButton>(Resource.Id.item_listitem_loadmore_button);
            statusViewGroup = parent.FindViewById<ViewGroup>(Resource.Id.item_listitem_loadmore_status_viewgroup);
            statusTextView = parent.FindViewById<AppCompatTextView>(Resource.Id.item_listitem_loadmore_status_textview);
            progressView = parent.FindViewById<BrandedProgressBar>(Resource.Id.item_listitem_loadmore_status_progressview);
        }

        private void ApplySettings()
        {
            // Re-applies the constructor arguments through the public setters, which write the
            // same values back to the fields and then to the views.
            SetButtonText(buttonText);
            SetLoadingStatusText(statusText);
        }

        private void BindHandlers()
        {
            triggerButton.Click += ButtonClicked;
        }

        private void ButtonClicked(object sender, EventArgs e)
        {
            // Null check so a row created without a callback does nothing on tap.
            if (loadMoreClicked != null) loadMoreClicked();
        }

        private void Unbindhandlers()
        {
            triggerButton.Click -= ButtonClicked;
        }

        protected override void Dispose(bool disposing)
        {
            // Only explicit disposal unhooks the click, which drops the button's reference to this
            // holder.
            if(disposing)
            {
                Unbindhandlers();
            }

            base.Dispose(disposing);
        }
    }
}
