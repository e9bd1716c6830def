/*
 * Holds the single label of the empty-list placeholder row, into which the adapter writes its
 * no-availabilities message.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleDay
{
    public class AvailabilityNoIntervalsViewHolder : RecyclerView.ViewHolder
    {
        public AvailabilityNoIntervalsViewHolder(View view) : base(view)
        {
            MessageTextView = view.FindViewById<AppCompatTextView>(Resource.Id.noAvailabilitiesLabel);
        }

        public AppCompatTextView MessageTextView { get; private set; }
    }
}
