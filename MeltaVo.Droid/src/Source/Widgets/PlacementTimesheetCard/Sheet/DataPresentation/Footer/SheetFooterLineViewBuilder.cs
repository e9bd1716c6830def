/*
 * Builds one footer row of the timesheet sheet. It inflates the sheet_footer_item layout, fills in
 * the index number, the line total and up to three information lines, and colors the totals block
 * from the main color. Sizing waits for layout: CreateFooterLineView registers a
 * GlobalRowLayoutListener that calls EnsureCorrectSubViewDimensionsAfterMeasure after the views
 * are measured, because the sizes come from measured widths that are still zero before the measure
 * pass. That callback first makes the tagged blocks and the index and hours wrappers square, using
 * the first block's width. It then places the information wrapper between the two squares and
 * stretches the squares when the text is taller.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Helpers;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.Footer
{
    /// <summary>
    /// Is responsible for building up any footer line.
    /// </summary>
    public class SheetFooterLineViewBuilder : SimpleSheetViewBuilder
    {
        /// <summary>
        /// Tag that FindViewsWithTag uses to collect the block cells. The first block's measured
        /// width becomes the square side for the whole row.
        /// </summary>
        private const string BlockViewTag = "single_block";

        /// <summary>
        /// Passed to WithTransparency to dim the hours wrapper background of finalized lines and
        /// the index wrapper background in SetCorrectTransparencyForIndexViews.
        /// </summary>
        private const int FinalizedTransparency = 51;

        /// <summary>
        /// Supplies text colors and the separator dimension. Only the Context constructor assigns
        /// it.
        /// </summary>
        private PlacementSheetStyleEditor styleEditor;

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetFooterLineViewBuilder"/> class
        /// </summary>
        /// <param name="javaReference">Java style reference of this view builder.</param>
        /// <param name="transfer">The Xamarin Android transfer ownership state.</param>
        public SheetFooterLineViewBuilder(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetFooterLineViewBuilder"/> class.
        /// </summary>
        /// <param name="context">The android application context.</param>
        /// <param name="styleEditor">The placement sheet style editor.</param>
        public SheetFooterLineViewBuilder(Context context, PlacementSheetStyleEditor styleEditor)
            : base(context)
        {
            this.styleEditor = styleEditor;
        }

        /// <summary>
        /// Creates the footer line view with the given styling.
        /// </summary>
        /// <param name="line">The day line reference.</param>
        /// <param name="mainColor">Main color used for the line styling.</param>
        /// <typeparam name="T">The base day entry this line is a reference for.</typeparam>
        /// <returns>The completely stylize line.</returns>
        public View CreateFooterLineView<T>(DayLine<T> line, Color mainColor, int indexNumber, string firstLine, string secondLine, string thirdLine, bool isFinal)
            where T : BaseDayEntry
        {
            // Inflated without a parent, so no container layout params apply until the caller
            // attaches the view.
            View footerLineView = LayoutInflater.From(this.Context).Inflate(Resource.Layout.sheet_footer_item, null, false);

            this.LoadInformation(footerLineView, line, mainColor, indexNumber, firstLine, secondLine, thirdLine, isFinal);
            // Runs after LoadInformation, which leaves the index wrapper alone. This call reads
            // only the background that wrapper already has from the layout.
            SetCorrectTransparencyForIndexViews(footerLineView, isFinal);

            // Correct the sub view dimensions once the layout has been measured.
            GlobalRowLayoutListener scaller = new GlobalRowLayoutListener(footerLineView, EnsureCorrectSubViewDimensionsAfterMeasure);
            // The listener receives the inflated row and passes it to the sizing callback when the
            // view tree lays out.
            footerLineView.ViewTreeObserver.AddOnGlobalLayoutListener(scaller);

            return footerLineView;
        }

        private void LoadInformation<T>(View footerLineView, DayLine<T> line, Color mainColor, int indexNumber, string firstLine, string secondLine, string thirdLine, bool isFinal)
            where T : BaseDayEntry
        {
            AppCompatTextView indexView = footerLineView.FindViewById<AppCompatTextView>(Resource.Id.sheet_footer_item_index_text);

            // The index is shown as a plain decimal, e.g. 3 gives "3".
            indexView.Text = $"{indexNumber}";

            string lineText = string.Empty;

            AppCompatTextView lineTotalView = footerLineView.FindViewById<AppCompatTextView>(Resource.Id.sheet_footer_item_ammount);

            // A null line skips the lookup, so the total shows an empty string.
            if (line != null)
            {
                // Any template type other than Hours is treated as kilometres; if the cast
                // fails, the total stays empty instead of throwing.
                if (line.GetTemplateType() == DayTemplateType.Hours)
                {
                    ((object)line as HoursLine).IfNotNull(hoursLine => lineText = hoursLine.TotalHoursText);
                }
                else
                {
                    ((object)line as KilometersLine).IfNotNull(kilometersLine => lineText = kilometersLine.TotalKilometersText);
                }
            }

            lineTotalView.Text = line != null ? lineText : string.Empty;
            // Finalized lines use the disabled entry text color; all others use the normal hour
            // entry color.
            lineTotalView.SetTextColor(isFinal ? this.styleEditor.GetColorSetting(SheetColor.DisabledHourEntryTextColor) : this.styleEditor.GetColorSetting(SheetColor.HourEntryTextColor));

            AppCompatTextView firstLineView = footerLineView.FindViewById<AppCompatTextView>(Resource.Id.sheet_footer_item_information_line_one);
            firstLineView.Text = firstLine;

            AppCompatTextView secondLineView = footerLineView.FindViewById<AppCompatTextView>(Resource.Id.sheet_footer_item_information_line_two);
            secondLineView.Text = secondLine;

            AppCompatTextView thirdLineView = footerLineView.FindViewById<AppCompatTextView>(Resource.Id.sheet_footer_item_information_line_three);
            thirdLineView.Text = thirdLine;

            // Null or empty lines are set to Gone so they take no space. The information wrapper's
            // measured height, which EnsureInformationPosition relies on, then reflects only the
            // lines that are shown.
            firstLineView.Visibility = string.IsNullOrEmpty(firstLine) ? ViewStates.Gone : ViewStates.Visible;
            secondLineView.Visibility = string.IsNullOrEmpty(secondLine) ? ViewStates.Gone : ViewStates.Visible;
            thirdLineView.Visibility = string.IsNullOrEmpty(thirdLine) ? ViewStates.Gone : ViewStates.Visible;

            // Finalized lines get the main color after WithTransparency; other lines get the main
            // color unchanged.
            ColorDrawable hoursWrapperDrawable = new ColorDrawable(isFinal ? mainColor.WithTransparency(FinalizedTransparency) : mainColor);
            footerLineView.FindViewById<LinearLayout>(Resource.Id.sheet_footer_item_hours_wrapper).SetBackground(hoursWrapperDrawable);
        }

        /// <summary>
        /// The square size is computed first because the information wrapper's width and left
        /// margin are derived from it.
        /// </summary>
        private void EnsureCorrectSubViewDimensionsAfterMeasure(View footerLineView)
        {
            int oneSquareSize = this.EnsureSquares(footerLineView);
            this.EnsureInformationPosition(footerLineView, oneSquareSize, this.styleEditor.GetDimension(SheetDimension.ItemSeperatorSize));
        }

        private int EnsureSquares(View footerLineView)
        {
            int height = this.EnsureMockSquareHeights(footerLineView);
            this.EnsureIndexWrapperSquare(footerLineView, height);
            this.EnsureHoursWrapperSquare(footerLineView, height);

            return height;
        }

        private int EnsureMockSquareHeights(View footerLineView)
        {
            // Views tagged with TagSeperator get the same height as the block cells.
            List<View> mockSqures = ((ViewGroup)footerLineView).FindViewsWithTag(TagSeperator);
            List<View> blockCells = ((ViewGroup)footerLineView).FindViewsWithTag(BlockViewTag);

            // Needs at least one view tagged BlockViewTag; an empty list throws
            // ArgumentOutOfRangeException. Example: a first block 48 px wide gives every tagged
            // view a height of 48.
            int height = blockCells[0].MeasuredWidth;

            List<View> allViews = new List<View>(mockSqures);
            allViews.AddRange(blockCells);

            foreach (View mockBlock in allViews)
            {
                ViewGroup.LayoutParams mockParams = mockBlock.LayoutParameters;
                mockParams.Height = height;
                // Assigning LayoutParameters back is what makes Android request a new layout;
                // editing the object alone would not.
                mockBlock.LayoutParameters = mockParams;
            }

            return height;
        }

        private void EnsureIndexWrapperSquare(View footerLine, int singleSquareSize)
        {
            View indexWrapper = footerLine.FindViewById<View>(Resource.Id.sheet_footer_item_index_wrapper);
            ViewGroup.LayoutParams indexParams = indexWrapper.LayoutParameters;
            indexParams.Height = singleSquareSize;
            indexWrapper.LayoutParameters = indexParams;
        }

        private void EnsureHoursWrapperSquare(View footerLine, int singleSquareSize)
        {
            View hoursWrapper = footerLine.FindViewById<View>(Resource.Id.sheet_footer_item_hours_wrapper);
            ViewGroup.LayoutParams hoursParams = hoursWrapper.LayoutParameters;
            hoursParams.Height = singleSquareSize;
            hoursWrapper.LayoutParameters = hoursParams;
        }

        private void EnsureInformationPosition(View footerLinewView, int singleSquareSize, int spacerWidth)
        {
            LinearLayout informationWrapper = footerLinewView.FindViewById<LinearLayout>(Resource.Id.sheet_footer_item_information_wrapper);
            ViewGroup.MarginLayoutParams informationParams = informationWrapper.LayoutParameters as ViewGroup.MarginLayoutParams;

            // The width leaves room for the two squares and two spacers. Example: parent 400,
            // square 48 and spacer 4 give 400 − (96 + 8) = 296 and a left margin of 52. The parent
            // must be a FrameLayout, or the cast yields null.
            informationParams.Width = (informationWrapper.Parent as FrameLayout).MeasuredWidth - (singleSquareSize * 2 + spacerWidth * 2);
            informationParams.LeftMargin = singleSquareSize + spacerWidth;

            // Because some information has two lines, we need to correct the height. 
            if (informationWrapper.MeasuredHeight < singleSquareSize)
            {
                // This raises a short information block to the square height, so it lines up with
                // the squares on both sides.
                informationParams.Height = singleSquareSize;
            }

            // When the information is taking more space, correct the square sizes to match this information.
            if (informationWrapper.MeasuredHeight > singleSquareSize)
            {
                // Both wrappers take the measured text height so the index and totals blocks match
                // the information block. The BlockViewTag cells keep the square height.
                View indexWrapper = footerLinewView.FindViewById<View>(Resource.Id.sheet_footer_item_index_wrapper);
                View hoursWrapper = footerLinewView.FindViewById<View>(Resource.Id.sheet_footer_item_hours_wrapper);
                ViewGroup.LayoutParams indexParams = indexWrapper.LayoutParameters;
                indexParams.Height = informationWrapper.MeasuredHeight;
                indexWrapper.LayoutParameters = indexParams;
                // Both wrappers get the same height, while each keeps its own params.
                ViewGroup.LayoutParams hoursParams = hoursWrapper.LayoutParameters;
                hoursParams.Height = informationWrapper.MeasuredHeight;
                hoursWrapper.LayoutParameters = hoursParams;
            }

            // Assigned once at the end, after both height checks may have changed the params.
            informationWrapper.LayoutParameters = informationParams;
        }

        private void SetCorrectTransparencyForIndexViews(View footerLine, bool isFinal)
        {
            // For finalized lines nothing changes here, so the index dimming applies only when
            // isFinal is false.
            if (isFinal)
            {
                return;
            }

            if (footerLine == null)
            {
                return;
            }

            View indexWrapper = footerLine.FindViewById<View>(Resource.Id.sheet_footer_item_index_wrapper);

            if (indexWrapper == null)
            {
                return;
            }

            // Only a ColorDrawable background is replaced, with a new drawable in the dimmed
            // color; any other background, or none, stays as it is.
            ColorDrawable drawable = indexWrapper.Background as ColorDrawable;
            if (drawable != null)
            {
                Color colorWithTransparency = drawable.Color.WithTransparency(FinalizedTransparency);
                indexWrapper.SetBackground(new ColorDrawable(colorWithTransparency));
            }
        }
    }
}
