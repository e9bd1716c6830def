/*
 * Holder for the schedule overview's empty row: it looks up the row's background layout once at
 * construction and covers it with a half-transparent white, and it ignores taps on the row.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview
{
    public class EmptyViewHolder : ListViewViewHolder
    {
        private readonly LinearLayout _overlay;

        public EmptyViewHolder(View view, IMvxAndroidBindingContext bindingContext, Context context) : base(view, bindingContext)
        {
            _overlay = view.FindViewById<LinearLayout>(Resource.Id.item_background);

            SetStyling();
        }

        private void SetStyling()
        {
            _overlay.SetBackgroundColor(Color.White);
            _overlay.Alpha = 0.50f;
        }

        /// <summary>
        /// An empty override, so a tap on this row runs no click logic here.
        /// </summary>
        protected override void OnItemViewClick(object sender, EventArgs e)
        {
          
        }
    }
}
