/*
 * Feeds a RecyclerView with one row per availability interval, or with a single placeholder row
 * carrying a configurable message when the list is empty. The item count, view type and binding
 * all branch on whether the interval list is empty, so placeholder and interval rows never appear
 * together.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Model.Entities.Availability;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleDay
{
    public class AvailabilityIntervalRecyclerAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Differs from the base adapter's default view type 0, so the placeholder row gets its own
        /// layout and holder.
        /// </summary>
        private const int EmptyViewTypeIdentifier = 200;

        private List<AvailabilityInterval> mAvailabilityIntervals;
        private LayoutInflater mInflater;

        public AvailabilityIntervalRecyclerAdapter(Context context) : this(context, new List<AvailabilityInterval>())
        {
        }

        private string mNoAvailabilitiesText = string.Empty;

        /// <summary>
        /// The list is kept by reference and must not be null, since the count and binding read it
        /// directly.
        /// </summary>
        public AvailabilityIntervalRecyclerAdapter(Context context, List<AvailabilityInterval> intervals)
        {
            mInflater = LayoutInflater.From(context);
            mAvailabilityIntervals = intervals;
        }

        /// <summary>
        /// The day must not be null; a null Availabilities list becomes an empty list.
        /// </summary>
        public AvailabilityIntervalRecyclerAdapter(Context context, AvailabilityDay day)
        {
            mInflater = LayoutInflater.From(context);
            mAvailabilityIntervals = day.Availabilities ?? new List<AvailabilityInterval>();
        }

        public List<AvailabilityInterval> AvailabilityIntervals
        {
            get { return mAvailabilityIntervals; }
            // Ignores null so the list is never set to null; a new list triggers a rebind of every
            // row.
            private set
            {
                if (value != null)
                {
                    mAvailabilityIntervals = value;
                    NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// A null day, or a day without an interval list, leaves the current intervals in place.
        /// </summary>
        public void SetAvailabilityDay(AvailabilityDay day)
        {
            if (day != null && day.Availabilities != null)
            {
                AvailabilityIntervals = day.Availabilities;
            }
        }

        public string NoAvailabilitiesMessage 
        { 
            get
            {
                return mNoAvailabilitiesText;
            }
            set
            {
                mNoAvailabilitiesText = value;
                // Only the placeholder at position 0 shows this text, so it is redrawn only when
                // the list is empty.
                if(AvailabilityIntervals.Count == 0)
                {
                    NotifyItemChanged(0);
                }
            }
        }

        public override int ItemCount
        {
            get
            {
                // Never returns 0: for example, 3 intervals give 3 rows, and an empty list gives 1
                // placeholder row.
                return AvailabilityIntervals.Count > 0 ? AvailabilityIntervals.Count : 1;
            }
        }

        public override int GetItemViewType(int position)
        {
            if(AvailabilityIntervals.Count == 0)
            {
                return EmptyViewTypeIdentifier;
            }
            else
            {
                return base.GetItemViewType(position);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == EmptyViewTypeIdentifier)
            {
                var emptyView = mInflater.Inflate(Resource.Layout.row_availability_interval_no_available, parent, false);
                return new AvailabilityNoIntervalsViewHolder(emptyView);
            }
            else
            {
                var itemView = mInflater.Inflate(Resource.Layout.row_availability_interval, parent, false);
                return new AvailabilityIntervalViewHolder(itemView);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (AvailabilityIntervals.Count > 0)
            {
                AvailabilityInterval interval = AvailabilityIntervals[position];
                AvailabilityIntervalViewHolder viewHolder = holder as AvailabilityIntervalViewHolder;

                if (interval != null && viewHolder != null)
                {
                    // The hex code must be in a form Color.ParseColor accepts, such as #RRGGBB.
                    viewHolder.ColorView.SetBackgroundColor(Color.ParseColor(interval.ColorHexCode));
                    viewHolder.StartTimeTextView.Text = interval.StartTimeText;
                    viewHolder.EndTimeTextView.Text = interval.EndTimeText;
                    viewHolder.TitleTextView.Text = interval.TitleLabelText;
                    viewHolder.SubtitleTextView.Text = interval.SubTitleLabelText;
                    viewHolder.DescriptionTextView.Text = interval.DescriptionLabelText;
                    // The reason row's visibility depends on SpecialAvailabilityReason being
                    // present, while its text comes from ReasonFullText.
                    bool hasReasonInfo = interval.AvailabilityInfo != null && !string.IsNullOrEmpty(interval.AvailabilityInfo.SpecialAvailabilityReason);
                    viewHolder.ReasonTextView.Visibility = hasReasonInfo ? ViewStates.Visible : ViewStates.Gone;
                    viewHolder.ReasonTextView.Text = interval.ReasonFullText;
                }
            }
            else
            {
                // The as-casts skip binding when the holder type does not match the current data
                // state.
                AvailabilityNoIntervalsViewHolder viewHolder = holder as AvailabilityNoIntervalsViewHolder;

                if (viewHolder != null)
                {
                    viewHolder.MessageTextView.Text = NoAvailabilitiesMessage;
                }
            }
        }
    }
}
