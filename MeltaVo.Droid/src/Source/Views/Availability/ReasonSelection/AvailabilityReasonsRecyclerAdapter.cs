/*
 * Shows a list of availability reasons in a RecyclerView and puts a check mark on the selected
 * one. Each row's view holder is given ReasonClicked as its click callback. When a row is clicked,
 * the holder reports that row's text. The adapter looks that text up in Reasons and passes the
 * matching reason to ReasonClickAction. Assigning Reasons or SelectedReason rebinds every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Droid.Source.Views.Availability.ReasonSelection;

namespace MeltaVo.Droid.Source.Views.Availability.ReasonSelection
{
    public class AvailabilityReasonsRecyclerAdapter : RecyclerView.Adapter
    {
        #region Properties

        public List<AvailabilityReason> Reasons
        {
            get
            {
                return mReasons;
            }
            set
            {
                mReasons = value;
                // The whole list is refreshed because any row's text or check mark may differ
                // after replacement.
                NotifyDataSetChanged();
            }
        }

        public AvailabilityReason SelectedReason
        {
            get
            {
                return mSelectedReason;
            }
            set
            {
                mSelectedReason = value;
                // A full refresh is needed because both the previously checked row and the newly
                // checked row must be rebound.
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// This is write-only for callers. While it is null, clicks are silently ignored.
        /// </summary>
        public Action<AvailabilityReason> ReasonClickAction { private get; set; }

        #endregion

        #region Members

        LayoutInflater mInflater;
        private List<AvailabilityReason> mReasons;
        private AvailabilityReason mSelectedReason;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with an empty list, so ItemCount is 0 until Reasons is assigned.
        /// </summary>
        public AvailabilityReasonsRecyclerAdapter(Context ctx) : this(ctx, new List<AvailabilityReason>())
        {
        }

        public AvailabilityReasonsRecyclerAdapter(Context ctx, List<AvailabilityReason> reasons) : base()
        {
            mInflater = LayoutInflater.From(ctx);
            mReasons = reasons;
        }

        #endregion

        #region Overrides

        public override int ItemCount => Reasons.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = mInflater.Inflate(Resource.Layout.availability_reason_selection_item_layout, parent, false);
            return new AvailabilityReasonViewHolder(itemView, ReasonClicked);
        }

        private void ReasonClicked(string unavailabilityReasonText)
        {
            // Matching is by text, so if two reasons share a text the first in the list wins. No
            // match means no callback.
            var item = Reasons.FirstOrDefault(x => x.UnavailabilityReasonText == unavailabilityReasonText);

            if (item != null)
            {
                ReasonClickAction?.Invoke(item);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            AvailabilityReasonViewHolder item = holder as AvailabilityReasonViewHolder;
            var reason = Reasons[position];
            if (reason != null && item != null)
            {
                item.ReasonTitleTextView.Text = reason.UnavailabilityReasonText;
                // The holder keeps the text so that its click can be mapped back through
                // ReasonClicked.
                item.UnavailabilityReasonText = reason.UnavailabilityReasonText;
                // This is set on every bind, so a recycled holder never keeps a stale check mark.
                item.CheckView.Visibility = ReasonIsSelected(reason) ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        #endregion

        #region Private helpers

        private bool ReasonIsSelected(AvailabilityReason reason)
        {
            if (SelectedReason != null)
            {
                // Equality is by index, not by reference: a reason from another list with the same
                // index counts as selected.
                return reason.UnavailabilityReasonIndex == SelectedReason.UnavailabilityReasonIndex;
            }

            return false;
        }

        #endregion
    }
}
