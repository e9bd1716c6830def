/*
 * Shows the reasons of a shared adapter in a RecyclerView built in OnCreate, which Android runs on
 * the first Show. The constructor makes this dialog the receiver of the adapter's reason taps.
 * Each tap is reported as ReasonSelected, and then the dialog closes.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Droid.Source.Layouts.Dialogs;

namespace MeltaVo.Droid.Source.Views.Availability.ReasonSelection
{
    /// <summary>
    /// Lists the unavailability reasons of the given adapter, the selected one checked. A tapped
    /// reason is reported through ReasonSelected and closes the dialog.
    /// </summary>
    public class AvailabilityReasonSelectionDialog : BaseDialog
    {
        private readonly AvailabilityReasonsRecyclerAdapter mAdapter;

        public AvailabilityReasonSelectionDialog(Activity activity, AvailabilityReasonsRecyclerAdapter adapter) : base(activity, Resource.Style.AvailabilityDay)
        {
            mAdapter = adapter;
            // Assigning replaces any earlier action, so taps go to the dialog built most recently
            // with this adapter.
            mAdapter.ReasonClickAction = OnReasonClicked;
        }

        public event EventHandler<UnAvailabilityReasonSelectedEventArgs> ReasonSelected;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var reasonsView = new RecyclerView(Context);
            reasonsView.SetLayoutManager(new LinearLayoutManager(Context));
            reasonsView.SetAdapter(mAdapter);
            SetContentView(reasonsView);
        }

        private void OnReasonClicked(AvailabilityReason reason)
        {
            // The event fires before Dismiss, so listeners receive the reason while the dialog is
            // still open.
            ReasonSelected?.Invoke(this, new UnAvailabilityReasonSelectedEventArgs(reason));
            Dismiss();
        }
    }
}
