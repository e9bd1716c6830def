using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Controls;

namespace MeltaVo.Droid.Source.Views.Availability.ReasonSelection
{
    /// <summary>
    /// Row of the unavailability reason list: the reason text and a check mark when selected. A
    /// tap reports the row's reason text.
    /// </summary>
    public class AvailabilityReasonViewHolder : RecyclerView.ViewHolder
    {
        public AvailabilityReasonViewHolder(View itemView, Action<string> reasonClicked) : base(itemView)
        {
            ReasonTitleTextView = new TextView(itemView.Context);
            CheckView = new CheckView(itemView.Context) { Visibility = ViewStates.Gone };
            if (itemView is ViewGroup row)
            {
                row.AddView(ReasonTitleTextView, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f));
                row.AddView(CheckView, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
            }
            itemView.Click += (sender, e) => reasonClicked?.Invoke(UnavailabilityReasonText);
        }

        public TextView ReasonTitleTextView { get; }

        public View CheckView { get; }

        public string UnavailabilityReasonText { get; set; }
    }
}
