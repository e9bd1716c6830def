/*
 * Builds the footer shown below the day data: an info header with an icon, a text area and a
 * dropdown arrow, plus a message inside a LinearDropdownLayout. CreateFooterView inflates the
 * layout, applies colors and pixel text sizes from the style editor, and sets the header wrapper
 * as the dropdown's Trigger. It returns the dropdown through the out parameter. Sizing waits for
 * layout: a GlobalRowLayoutListener calls ScaleSubviewsForAvailableWidth. That method sizes the
 * separators to the footer height and squares the icon wrapper and the TagMockSquare views. It
 * then sizes the arrow and the header, and finally places the header text and the message to the
 * right of the icon square.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.Footer
{
    public class SheetFooterViewBuilder : SimpleSheetViewBuilder
    {
        /// <summary>
        /// Assigned only by the Context constructor. All styling and the separator width are read
        /// from this field, not from CreateFooterView's parameter.
        /// </summary>
        private PlacementSheetStyleEditor styleEditor;

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetFooterViewBuilder"/> class
        /// </summary>
        /// <param name="javaReference">Java style reference of this view builder.</param>
        /// <param name="transfer">The Xamarin Android transfer ownership state.</param>
        public SheetFooterViewBuilder
            (
            IntPtr javaReference,
            JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetFooterViewBuilder"/> class.
        /// </summary>
        /// <param name="context">The android application context.</param>
        /// <param name="styleEditor">The placement sheet style editor.</param>
        public SheetFooterViewBuilder(
            Context context,
            PlacementSheetStyleEditor styleEditor)
            : base(context)
        {
            this.styleEditor = styleEditor;
        }

        /// <summary>
        /// Creates the footer view present below the day data.
        /// </summary>
        /// <param name="styleEditor">The placement sheet style editor.</param>
        /// <param name="dropdown">The dropdown view to animate.</param>
        /// <returns>The completely stylized footer view.</returns>
        public View CreateFooterView(PlacementSheetStyleEditor styleEditor, out LinearDropdownLayout dropdown)
        {
            // The root must be a LinearLayout; otherwise footerWrapper is null and the styling
            // call throws.
            View footerView = LayoutInflater.From(this.Context).Inflate(Resource.Layout.sheet_footer_view, null, false);
            LinearLayout footerWrapper = footerView as LinearLayout;

            this.EnsureFooterStyles(footerWrapper);
            this.InitiateDropdownTrigger(footerWrapper);

            // Sizing runs only from this listener, after measurement, because every size below
            // depends on measured widths and heights.
            GlobalRowLayoutListener scaller = new GlobalRowLayoutListener(footerView, this.ScaleSubviewsForAvailableWidth);
            footerView.ViewTreeObserver.AddOnGlobalLayoutListener(scaller);

            // Assigned after the trigger is set, so the caller receives a dropdown that is already
            // wired to its header.
            dropdown = footerWrapper.FindViewById<LinearDropdownLayout>(Resource.Id.sheet_footer_dropdown_layout);
            return footerView;
        }

        private void ScaleSubviewsForAvailableWidth(View footerView)
        {
            LinearLayout footerWrapper = footerView as LinearLayout;

            // First ensure all spaces are correctly transforming to the correct sizes.
            int spacerWidth = this.styleEditor.GetDimension(SheetDimension.ItemSeperatorSize);
            // Separators come first, so they get the footer's measured height before any square is
            // sized.
            this.EnsureSpacerDimension(footerWrapper, spacerWidth);

            // Then make sure the icon wrapper is correctly sized.
            int singleSquareSize = this.EnsureIconSquare(footerWrapper);

            // Later steps use the icon width returned above, not this call's result. The two can
            // differ when the first TagMockSquare view has a different width.
            this.EnsureSquares(footerWrapper);

            // Now make sure the dropdown arrow is correctly sized.
            this.EnsureDropdownArrowSquare(footerWrapper, singleSquareSize);

            // Next step is ensuring that the height matches the parent's one.
            this.EnsureHeaderTextHeight(footerWrapper);
            // The overall header height equals the icon width, so the header row is exactly one
            // square tall.
            this.EnsureOverallDropdownHeaderHeight(footerWrapper, singleSquareSize);

            // Placement comes last, because it needs both the square size and the spacer width.
            this.CorrectHeaderTextLocation(footerWrapper, singleSquareSize, spacerWidth);
            this.CorrectDefaultMessageTextLocation(footerWrapper, singleSquareSize, spacerWidth);
        }

        private void EnsureFooterStyles(LinearLayout footerView)
        {
            footerView.FindViewById<ImageView>(Resource.Id.sheet_footer_dropdown_info_icon)
                .SetColorFilter(this.styleEditor.GetColorSetting(SheetColor.InfoIconTint));

            AppCompatTextView infoHeader = footerView.FindViewById<AppCompatTextView>(Resource.Id.sheet_footer_dropdown_info_header);
            // The style editor's sizes are applied in pixels, so SetTextSize applies no sp
            // scaling.
            infoHeader.SetTextSize(Android.Util.ComplexUnitType.Px, this.styleEditor.GetTextSize(SheetTextSize.InfoHeaderTextSize));
            infoHeader.SetTextColor(this.styleEditor.GetColorSetting(SheetColor.InfoHeaderText));

            AppCompatTextView infoContent = footerView.FindViewById<AppCompatTextView>(Resource.Id.sheet_footer_dropdown_message);
            infoContent.SetTextSize(Android.Util.ComplexUnitType.Px, this.styleEditor.GetTextSize(SheetTextSize.InfoContentTextSize));
            infoContent.SetTextColor(this.styleEditor.GetColorSetting(SheetColor.InfoContentText));
        }

        private void InitiateDropdownTrigger(LinearLayout footerWrapper)
        {
            LinearDropdownLayout dropdownWrapper = footerWrapper.FindViewById<LinearDropdownLayout>(Resource.Id.sheet_footer_dropdown_layout);
            LinearLayout headerWrapper = footerWrapper.FindViewById<LinearLayout>(Resource.Id.sheet_footer_dropdown_header_wrapper);

            dropdownWrapper.Trigger = headerWrapper;
        }

        private void EnsureSpacerDimension(ViewGroup parent, int spacerWidth)
        {
            List<View> spacers = parent.FindViewsWithTag(TagSeperator);

            foreach (View spacer in spacers)
            {
                ViewGroup.LayoutParams param = spacer.LayoutParameters;
                // Every separator gets the footer's full measured height. The width is replaced
                // only when the configured width is positive; zero or a negative value keeps the
                // layout's own width.
                param.Height = parent.MeasuredHeight;
                param.Width = spacerWidth > 0 ? spacerWidth : param.Width;
                spacer.LayoutParameters = param;
            }
        }

        private int EnsureIconSquare(ViewGroup parent)
        {
            LinearLayout iconWrapper = parent.FindViewById<LinearLayout>(Resource.Id.sheet_footer_dropdown_header_icon_wrapper);
            ViewGroup.LayoutParams iconParams = iconWrapper.LayoutParameters;
            // The height is set to the measured width to make the wrapper square. Example: a width
            // of 56 gives 56 × 56, and 56 becomes the square size for the later steps.
            iconParams.Height = iconWrapper.MeasuredWidth;
            iconWrapper.LayoutParameters = iconParams;

            return iconWrapper.MeasuredWidth;
        }

        private int EnsureSquares(ViewGroup parent)
        {
            List<View> squares = parent.FindViewsWithTag(TagMockSquare);

            // Needs at least one view tagged TagMockSquare; an empty list throws
            // ArgumentOutOfRangeException. The first view's width sets the height of all of them.
            int height = squares[0].MeasuredWidth;

            foreach (View square in squares)
            {
                ViewGroup.LayoutParams indexParams = square.LayoutParameters;
                indexParams.Height = height;
                square.LayoutParameters = indexParams;
            }

            return height;
        }

        private void EnsureDropdownArrowSquare(ViewGroup parent, int squareSize)
        {
            LinearLayout arrowSquare = parent.FindViewById<LinearLayout>(Resource.Id.sheet_footer_dropdown_arrow_wrapper);

            ViewGroup.LayoutParams arrowSquareParam = arrowSquare.LayoutParameters;
            arrowSquareParam.Height = squareSize;
            arrowSquare.LayoutParameters = arrowSquareParam;
        }

        private void EnsureHeaderTextHeight(ViewGroup parent)
        {
            LinearLayout headerTextWrapper = parent.FindViewById<LinearLayout>(Resource.Id.sheet_footer_dropdown_header_text_wrapper);

            ViewGroup.LayoutParams headerTextParameters = headerTextWrapper.LayoutParameters;
            // The full footer height set here is overwritten by CorrectHeaderTextLocation, which
            // later sets this wrapper to the square size.
            headerTextParameters.Height = parent.MeasuredHeight;
            headerTextWrapper.LayoutParameters = headerTextParameters;
        }

        private void EnsureOverallDropdownHeaderHeight(ViewGroup parent, int height)
        {
            LinearLayout overallDropdownHeader = parent.FindViewById<LinearLayout>(Resource.Id.sheet_footer_dropdown_header_overall_wrapper);
            ViewGroup.LayoutParams overallDropdownHeaderParameters = overallDropdownHeader.LayoutParameters;
            overallDropdownHeaderParameters.Height = height;
            overallDropdownHeader.LayoutParameters = overallDropdownHeaderParameters;
        }

        private void CorrectHeaderTextLocation(ViewGroup parent, int singleSquareSize, int spacerWidth)
        {
            LinearLayout headerTextWrapper = parent.FindViewById<LinearLayout>(Resource.Id.sheet_footer_dropdown_header_text_wrapper);
            ViewGroup.MarginLayoutParams headerTextParameters = headerTextWrapper.LayoutParameters as ViewGroup.MarginLayoutParams;

            // Same formula as the footer line rows. Example: parent 360, square 56 and spacer 4
            // give 360 − 120 = 240, with a left margin of 60. The parent must be a FrameLayout.
            headerTextParameters.Width = (headerTextWrapper.Parent as FrameLayout).MeasuredWidth - (singleSquareSize * 2 + spacerWidth * 2);
            headerTextParameters.LeftMargin = singleSquareSize + spacerWidth;
            headerTextParameters.Height = singleSquareSize;
            headerTextWrapper.LayoutParameters = headerTextParameters;
        }

        private void CorrectDefaultMessageTextLocation(ViewGroup parent, int singleSquareSize, int spacerWidth)
        {
            AppCompatTextView messageTextWrapper = parent.FindViewById<AppCompatTextView>(Resource.Id.sheet_footer_dropdown_message);
            ViewGroup.MarginLayoutParams messageTextParameters = messageTextWrapper.LayoutParameters as ViewGroup.MarginLayoutParams;

            // Only the left margin moves, so the message lines up with the header text. Its width
            // stays as the layout defines it.
            messageTextParameters.LeftMargin = singleSquareSize + spacerWidth;
            messageTextWrapper.LayoutParameters = messageTextParameters;
        }
    }
}
