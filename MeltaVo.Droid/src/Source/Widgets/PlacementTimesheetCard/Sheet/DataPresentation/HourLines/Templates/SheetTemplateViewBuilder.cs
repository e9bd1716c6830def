/*
 * Builds an inflated template row with description text sized from the style editor, plus coloured
 * mock squares, separators and outer container. It also hands back a click target for the caller
 * to wire up. Final heights depend on measured widths, so CreateTemplateRow registers a
 * GlobalRowLayoutListener whose callback, CorrectTemplateViewDimensions, makes the tagged views
 * square and stretches the clickable overlay across the remaining width.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Templates;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.HourLines.Lines;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions;
using System;
using System.Collections.Generic;

using Context = Android.Content.Context;
using View = Android.Views.View;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.HourLines.Templates
{
    public class SheetTemplateViewBuilder : SimpleSheetViewBuilder
    {
        private PlacementSheetStyleEditor styleEdtor;
        /// <summary>
        /// Runtime constructor for wrapping an existing Java instance; styleEdtor stays null here,
        /// so creating rows needs the other constructor.
        /// </summary>
        public SheetTemplateViewBuilder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SheetTemplateViewBuilder(Context context, PlacementSheetStyleEditor styleEdtor) : base(context)
        {
            this.styleEdtor = styleEdtor;
        }

        public View CreateTemplateRow(LineTemplate templateDefinition, Android.Graphics.Color templateColor, out View clickable)
        {
            View templateRow = Android.Views.LayoutInflater.From(this.Context).Inflate(Resource.Layout.view_sheet_template, null);
            templateRow.FindViewById<AppCompatTextView>(Resource.Id.text_template_content).Text = templateDefinition.Description;
            // The text size is applied in raw pixels, taking the value GetTextSize returns.
            templateRow.FindViewById<AppCompatTextView>(Resource.Id.text_template_content).SetTextSize(Android.Util.ComplexUnitType.Px, this.styleEdtor.GetTextSize(SheetTextSize.TemplateTextSize));



            var seperators = ((ViewGroup)templateRow).FindViewsWithTag(TagSeperator);
            var seperatorIndex = 0;

            foreach (var seperator in seperators)
            {
                var layoutParams = seperator.LayoutParameters;
                layoutParams.Width = this.styleEdtor.GetDimension(SheetDimension.ItemSeperatorSize);
                seperator.LayoutParameters = layoutParams;

                // Every separator gets the configured width, but the first one keeps its layout
                // background; only the later separators take the template colour.
                if (seperatorIndex > 0)
                {
                    seperator.SetBackground(new ColorDrawable(templateColor));
                }

                seperatorIndex++;
            }

            var squares = ((ViewGroup)templateRow).FindViewsWithTag(TagMockSquare);
            foreach (var square in squares)
            {
                square.SetBackground(new ColorDrawable(templateColor));
            }

            var container = templateRow.FindViewById<LinearLayout>(Resource.Id.layout_container_outer_template);
            container.SetBackground(new ColorDrawable(templateColor));

            // GlobalLayout to adjust our width and height
            var layoutListener = new GlobalRowLayoutListener(templateRow, this.CorrectTemplateViewDimensions);
            templateRow.ViewTreeObserver.AddOnGlobalLayoutListener(layoutListener);

            // Unlike hour-line rows, the template click target is not disabled here.
            clickable = templateRow.FindViewById<View>(Resource.Id.layout_clickable_template);
            return templateRow;
        }

        /// <summary>
        /// Layout callback: the first mock square's measured width becomes the height of every
        /// separator, every square and the outer text container.
        /// </summary>
        private void CorrectTemplateViewDimensions(View templateView)
        {
            var seperatorSize = this.styleEdtor.GetDimension(SheetDimension.ItemSeperatorSize);
            var textContainer = templateView.FindViewById<LinearLayout>(Resource.Id.layout_container_outer_template);
            var textContainerParams = textContainer.LayoutParameters;
            
            var seperators = ((ViewGroup)templateView).FindViewsWithTag(TagSeperator);
            var squares = ((ViewGroup)templateView).FindViewsWithTag(TagMockSquare);
            var squareSize = squares[0].MeasuredWidth;

            var all = new List<View>(seperators);
            all.AddRange(squares);
            foreach (var item in all)
            {
                var param = item.LayoutParameters;
                param.Height = squareSize;
                item.LayoutParameters = param;
            }

            textContainerParams.Height = squareSize;
            textContainer.LayoutParameters = textContainerParams;

            // The overlay starts after one square and one separator and fills the rest of its
            // FrameLayout parent. With a 700 px parent, 80 px squares and 2 px separators it gets
            // an 82 px left margin, a 618 px width and an 80 px height. The parent must be a
            // FrameLayout and the overlay must have MarginLayoutParams.
            var textView = templateView.FindViewById<LinearLayout>(Resource.Id.layout_only_clickable);
            var templateParamsTextView = textView.LayoutParameters as ViewGroup.MarginLayoutParams;
            templateParamsTextView.Width = (textView.Parent as FrameLayout).MeasuredWidth - (squareSize + seperatorSize);
            templateParamsTextView.LeftMargin = squareSize + seperatorSize;
            templateParamsTextView.Height = squareSize;
            textView.LayoutParameters = templateParamsTextView;
        }

    }
}
