/*
 * Builds one inflated timesheet row for a filled day line. It sizes the tagged separators and
 * colours the tagged day blocks, fading them through WithTransparency when the line is final. It
 * also writes the line number, fills in one text per weekday and hands back the inner container as
 * the click target. Square sizing needs measured widths, so CreateLineRow registers a
 * GlobalRowLayoutListener with CorrectLineViewDimensions, which later sets every separator and day
 * block height to the first block's width.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions;
using System;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.HourLines.Lines
{
    public class SheetHourLineViewBuilder : SimpleSheetViewBuilder
    {
        /// <summary>
        /// Tag shared by the weekday blocks and the index block in view_sheet_line; CreateLineRow
        /// colours these views and CorrectLineViewDimensions makes them square.
        /// </summary>
        private const string TagDayBlock = "hour_block";
        /// <summary>
        /// Passed to WithTransparency both for the line colour and for the index block's own colour
        /// when the line is final.
        /// </summary>
        private const int FinalizedTransparency = 51;

        private readonly PlacementSheetStyleEditor styleEdtor;

        /// <summary>
        /// Runtime constructor for wrapping an existing Java instance; styleEdtor stays null on
        /// this path, so building rows needs the other constructor.
        /// </summary>
        public SheetHourLineViewBuilder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }        

        public SheetHourLineViewBuilder(Context context, PlacementSheetStyleEditor styleEdtor) : base(context)
        {
            this.styleEdtor = styleEdtor;
        }

        public View CreateLineRow<T>(int lineIndex, DayLine<T> lineDefinition, Android.Graphics.Color lineColor, bool isFinal, out View clickable) where T : BaseDayEntry
        {
            View containerRow = Android.Views.LayoutInflater.From(this.Context).Inflate(Resource.Layout.view_sheet_line, null);

            var seperators = ((ViewGroup)containerRow).FindViewsWithTag(TagSeperator);
            foreach (var seperator in seperators)
            {
                var layoutParams = seperator.LayoutParameters;
                layoutParams.Width = this.styleEdtor.GetDimension(SheetDimension.ItemSeperatorSize);
                seperator.LayoutParameters = layoutParams;
            }

            var dayBlocks = ((ViewGroup)containerRow).FindViewsWithTag(TagDayBlock);
            foreach (var dayBlock in dayBlocks)
            {
                // The index block keeps the background from the layout; every other day block
                // takes the line colour, faded when the line is final.
                if (dayBlock.Id != Resource.Id.layout_container_index)
                {
                    ColorDrawable drawable = new ColorDrawable(isFinal ? lineColor.WithTransparency(FinalizedTransparency) : lineColor);
                    dayBlock.SetBackground(drawable);
                }
                
                // A final row also fades the index block, but only when its layout background is a
                // ColorDrawable; any other drawable is left unchanged.
                if ((dayBlock.Id == Resource.Id.layout_container_index) && isFinal)
                {
                    if (dayBlock.Background is ColorDrawable backgroundColor)
                    {
                        Color finalizedColor = backgroundColor.Color.WithTransparency(FinalizedTransparency);
                        dayBlock.SetBackground(new ColorDrawable(finalizedColor));
                    }
                }
            }

            // GlobalLayout to adjust our width and height
            var layoutListener = new GlobalRowLayoutListener(containerRow, this.CorrectLineViewDimensions);
            containerRow.ViewTreeObserver.AddOnGlobalLayoutListener(layoutListener);

            // Set line index
            var lineIndexTextView = containerRow.FindViewById<AppCompatTextView>(Resource.Id.text_line_index);
            lineIndexTextView.Text = String.Format("{0}", lineIndex);

            // Apply time content
            this.ApplyAndStyleHourValues(containerRow, lineDefinition, lineColor, isFinal);
            // The inner line container goes back through clickable so the caller can attach a
            // handler; for final lines it is marked disabled and not clickable.
            clickable = containerRow.FindViewById<View>(Resource.Id.layout_container_inner_line);

            clickable.Enabled = !isFinal;
            clickable.Clickable = !isFinal;
            return containerRow;
        }

        /// <summary>
        /// Fills the seven weekday containers from Monday to Sunday, with one ApplyAndStyleDayValue
        /// call each using the matching DayLine entry.
        /// </summary>
        private void ApplyAndStyleHourValues<T>(View lineView, DayLine<T> lineInfo, Android.Graphics.Color color, bool isFinal) where T : BaseDayEntry
        {
            ApplyAndStyleDayValue(lineView.FindViewById<LinearLayout>(Resource.Id.layout_container_monday), lineInfo.Monday, color, isFinal);
            ApplyAndStyleDayValue(lineView.FindViewById<LinearLayout>(Resource.Id.layout_container_tuesday), lineInfo.Tuesday, color, isFinal);
            ApplyAndStyleDayValue(lineView.FindViewById<LinearLayout>(Resource.Id.layout_container_wednesday), lineInfo.Wednesday, color, isFinal);
            ApplyAndStyleDayValue(lineView.FindViewById<LinearLayout>(Resource.Id.layout_container_thursday), lineInfo.Thursday, color, isFinal);
            ApplyAndStyleDayValue(lineView.FindViewById<LinearLayout>(Resource.Id.layout_container_friday), lineInfo.Friday, color, isFinal);
            ApplyAndStyleDayValue(lineView.FindViewById<LinearLayout>(Resource.Id.layout_container_saturday), lineInfo.Saturday, color, isFinal);
            ApplyAndStyleDayValue(lineView.FindViewById<LinearLayout>(Resource.Id.layout_container_sunday), lineInfo.Sunday, color, isFinal);
        }

        private void ApplyAndStyleDayValue(ViewGroup day, BaseDayEntry dayEntry, Android.Graphics.Color color, bool isFinal)
        {
            // Expects the day container's first child to be an AppCompatTextView; a null entry
            // shows empty text.
            var textView = day.GetChildAt(0) as AppCompatTextView;
            var dayText = dayEntry != null ? GetTimeOrKilometerText(dayEntry) : string.Empty;
            textView.Text = dayText;
            textView.SetTextColor(isFinal ? this.styleEdtor.GetColorSetting(SheetColor.DisabledHourEntryTextColor) : this.styleEdtor.GetColorSetting(SheetColor.HourEntryTextColor));

            // Final rows return here, so they keep the layout alpha and differ only by the
            // disabled text colour.
            if (isFinal)
            {
                return;
            }

            // Change alpha mode to let the user indicated a day has no content
            if (dayEntry == null)
            {
                day.Alpha = 0.15f;
                return;
            }

            // An entry that formats to empty, such as 0 h 0 min or 0 km, is dimmed less than a
            // missing entry: 0.5 against 0.15.
            if (string.IsNullOrEmpty(dayText)) day.Alpha = 0.5f;
        }

        private string GetTimeOrKilometerText(BaseDayEntry entry)
        {
            // Hours entries show hours with optional two-digit minutes: 7 h 5 min gives "7:05", 8
            // h 0 min gives "8", 0 h 30 min gives "0:30" and 0 h 0 min gives an empty string. Any
            // other template type is treated as kilometres.
            if(entry.GetTemplateType() == DayTemplateType.Hours)
            {
                var hoursEntry = entry as HoursDayEntry;
                int hours = hoursEntry.Hours;
                int minutes = hoursEntry.Minutes;

                if (hours == 0 && minutes == 0) return string.Empty;

                string minutesText = minutes < 1 ? string.Empty : $"{(minutes < 10 ? "0" : string.Empty)}{minutes}";
                string hourMinuteText = String.Format("{0}{1}{2}", hours, minutes < 1 ? string.Empty : ":", minutesText);
                return hourMinuteText;
            }
            else
            {
                // Kilometre entries read Value and put the unit on a second line: 12 gives
                // "12\nkm" and 0 gives an empty string.
                int kilometers = entry.Value;

                if (kilometers == 0) return string.Empty;

                return $"{kilometers}\nkm";
            }
        }

        /// <summary>
        /// Runs once layout has measured the row. The first day block's measured width becomes the
        /// height of each separator and day block, so blocks 90 px wide become 90 px tall. At least
        /// one tagged day block is required.
        /// </summary>
        private void CorrectLineViewDimensions(View lineView)
        {
            var seperators = ((ViewGroup)lineView).FindViewsWithTag(TagSeperator);
            var dayBlocks = ((ViewGroup)lineView).FindViewsWithTag(TagDayBlock);
            var squareSize = dayBlocks[0].MeasuredWidth;

            var all = new List<View>(seperators);
            all.AddRange(dayBlocks);
            foreach (var item in all)
            {
                var param = item.LayoutParameters;
                param.Height = squareSize;
                item.LayoutParameters = param;
            }
        }
    }
}
