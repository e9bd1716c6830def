using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Java.Lang;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.Legenda
{
    /// <summary>
    /// Object used for holding references + exposing methods to the sub-views of the legenda within the timesheet-card
    /// </summary>
    public class LegendaViewHolder : Java.Lang.Object
    {
        public LegendaViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LegendaViewHolder()
        {
        }

        public ViewGroup Wrapper { get; set; }

        /// <summary>
        /// Sub views for the day-labels
        /// </summary>
        public AppCompatTextView MondayTextView { get; set; }
        public AppCompatTextView TuesdayTextView { get; set; }
        public AppCompatTextView WednesdayTextView { get; set; }
        public AppCompatTextView ThursdayTextView { get; set; }
        public AppCompatTextView FridayTextView { get; set; }
        public AppCompatTextView SaturdayTextView { get; set; }
        public AppCompatTextView SundayTextView { get; set; }



        /// <summary>
        /// Set the textsize, px-based, for all of the sub-views for the days
        /// </summary>
        /// <param name="textsizePx">Textsize for all of the labels, in pixels</param>
        public void SetTextSize(int textsizePx)
        {
            // Zero or negative sizes are ignored, so the labels keep their current size.
            if (textsizePx <= 0)
                return;

            DoForeachDay(textview => textview.SetTextSize(ComplexUnitType.Px, textsizePx));
        }

        /// <summary>
        /// Set the color of the texts of the day-labels to the color provided.
        /// </summary>
        /// <param name="textColor">The color which the text of the day-labels need to take</param>
        public void SetTextColor(Color textColor)
        {
            DoForeachDay(textview => textview.SetTextColor(textColor));
        }

        /// <summary>
        /// Alter the padding of all all the day-labels by setting the padding to the preferred padding-values
        /// </summary>
        /// <param name="paddingTopPx">The top-padding for the day-labels, pixels</param>
        /// <param name="paddingBottomPx">The bottom-padding for the day-labels, pixels</param>
        public void SetVerticalPadding(int paddingTopPx, int paddingBottomPx)
        {
            // Only top and bottom padding change; the current left and right padding is read back
            // and kept.
            DoForeachDay(textview => textview.SetPadding(textview.PaddingLeft, paddingTopPx, textview.PaddingRight, paddingBottomPx));
        }

        /// <summary>
        /// Set the width of the spacer-views to the width that is provided. The views containing the day-labels, such as "Monday" and "Tuesday"
        /// need their height to be ajusted to correspond to the width of the hour-lines below them so the hour-lines and the legenda-labels will be
        /// horizontally aligned! The day-labels are spaced out horizontally using spacer-views
        /// </summary>
        /// <param name="widthPx"></param>
        public void ApplySpacerWidth(int widthPx)
        {
            // The legend's spacers must have the same width as the spacing in the hour lines, or
            // the day labels drift out of line with the columns below. Wrapper must be set before
            // this is called.
            var spacerViews = FindSpacerViews();
            foreach (var spacer in spacerViews)
            {
                // The layout params are reassigned after editing so that the view requests a new
                // layout.
                ViewGroup.LayoutParams layParams = spacer.LayoutParameters;
                layParams.Width = widthPx;

                spacer.LayoutParameters = layParams;
            }
        }

        /// <summary>
        /// Find the views that are placed between the day-labels and are tagged as spacers. The purpose of a spacer is 
        /// to be invisible and to be used for horizontal spacing
        /// </summary>
        /// <returns>Returns a list of the spacer-instances within the day-labels view-hierarchy</returns>
        List<View> FindSpacerViews()
        {
            // The literal must match SimpleSheetViewBuilder.TagSeperator, or no spacers are found.
            return Wrapper.FindViewsWithTag("placementsheet_spacer");
        }

        /// <summary>
        /// Applies the action to each day label from Monday to Sunday that has been assigned,
        /// skipping nulls; a null action does nothing.
        /// </summary>
        void DoForeachDay(Action<AppCompatTextView> action)
        {
            if (action == null)
                return;

            if (MondayTextView != null)
                action(MondayTextView);

            if (TuesdayTextView != null)
                action(TuesdayTextView);

            if (WednesdayTextView != null)
                action(WednesdayTextView);

            if (ThursdayTextView != null)
                action(ThursdayTextView);

            if (FridayTextView != null)
                action(FridayTextView);

            if (SaturdayTextView != null)
                action(SaturdayTextView);

            if (SundayTextView != null)
                action(SundayTextView);

        }

    }
}
