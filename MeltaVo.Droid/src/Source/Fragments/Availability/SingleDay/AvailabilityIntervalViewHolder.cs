/*
 * Caches the views of one interval row. The adapter can then bind start and end time, title,
 * subtitle, description, reason and a color marker without searching the layout on each bind.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleDay
{
    public class AvailabilityIntervalViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// The layout passed in must contain every id below; the adapter's binding uses these
        /// references without null checks.
        /// </summary>
        public AvailabilityIntervalViewHolder(View view) : base(view)
        {
            StartTimeTextView = view.FindViewById<AppCompatTextView>(Resource.Id.startTimeTextView);
            EndTimeTextView = view.FindViewById<AppCompatTextView>(Resource.Id.endTimeTextView);
            ColorView = view.FindViewById<View>(Resource.Id.colorView);
            TitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.titleTextView);
            SubtitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.subtitleTextView);
            DescriptionTextView = view.FindViewById<AppCompatTextView>(Resource.Id.descriptionTextView);
            ReasonTextView = view.FindViewById<AppCompatTextView>(Resource.Id.reasonTextView);
        }

        public AppCompatTextView StartTimeTextView { get; private set; }
        public AppCompatTextView EndTimeTextView { get; private set; }
        public AppCompatTextView TitleTextView { get; private set; }
        public AppCompatTextView SubtitleTextView { get; private set; }
        public AppCompatTextView DescriptionTextView { get; private set; }
        public AppCompatTextView ReasonTextView { get; private set; }
        /// <summary>
        /// A plain view whose background the adapter sets to the interval's color.
        /// </summary>
        public View ColorView { get; private set; }
    }
}
