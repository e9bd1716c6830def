/*
 * Holds the views of one external-payroll row in a RecyclerView and forwards taps on its button to
 * a callback given by whoever creates the holder. The view constructor looks up the button and two
 * text views, stores the callback and then subscribes the click handler, and Dispose removes that
 * subscription. The JNI-handle constructor only wraps an existing Java object, so on that path the
 * view properties are never assigned and stay null.
 */
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using System;
using View = Android.Views.View;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using LayoutStates = Android.Views.ViewStates;

namespace MeltaVo.Droid.Source.Fragments.Timesheet.Adapter
{
    public class ExternalPayrollViewHolder : RecyclerView.ViewHolder
    {
        private readonly Action _buttonClickedAction;

        public AppCompatButton ExternalPayrollButton { get; private set; }
        public AppCompatTextView TitleTextView { get; private set; }
        public AppCompatTextView DescriptionTextView { get; private set; }

        public ExternalPayrollViewHolder(View itemView, Action buttonClicked) : base(itemView)
        {
            ExternalPayrollButton = itemView.FindViewById<AppCompatButton>(Resource.Id.timesheetOverview_data_externalPayroll_button);
            TitleTextView = itemView.FindViewById<AppCompatTextView>(Resource.Id.timesheetOverview_data_externalPayroll_title);
            DescriptionTextView = itemView.FindViewById<AppCompatTextView>(Resource.Id.timesheetOverview_data_externalPayroll_description);

            _buttonClickedAction = buttonClicked;
            ExternalPayrollButton.Click += OnExternalPayrollButtonClicked;
        }

        public ExternalPayrollViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
          : base(javaReference, transfer)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing only on explicit disposal means the button no longer keeps a reference
            // to this holder's handler.
            if (disposing)
                ExternalPayrollButton.Click -= OnExternalPayrollButtonClicked;
            
            base.Dispose(disposing);
        }

        private void OnExternalPayrollButtonClicked(object sender, EventArgs e)
        {
            // A null callback passed to the constructor makes taps do nothing rather than throw.
            _buttonClickedAction?.Invoke();
        }
    }
}
