/*
 * Fills a placement's sheet area with rows in a fixed order: filled working-hours, kilometre and
 * other-hours lines, then their template rows, then the memo row. SheetHourLineViewBuilder builds
 * the filled lines, numbered from 1 with a counter shared across the three line kinds. Template
 * and memo rows come from SheetTemplateViewBuilder and carry no number. Each row's click handler
 * forwards its line or template to the matching SheetActionDefinition action, and the shared
 * firstRowRendered flag makes AddSeperatorIfNeeded insert separators only between rows.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Core.Model.Timesheet.Templates;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.HourLines.Lines;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.HourLines.Templates;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions;
using System;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.HourLines
{
    public class TimesheetLinesPresenter : PlacementDataViewPresenter
    {
        /// <summary>
        /// Passed to WithTransparency for the memo row colour of a final placement; the line
        /// builder uses its own value for day blocks.
        /// </summary>
        private const int FinalizedTransparency = 153;

        private PlacementSheetStyleEditor styleEditor;
        private SheetTemplateViewBuilder templateViewBuilder;
        private SheetHourLineViewBuilder lineViewBuilder;

        private SheetActionDefinition actionDefinition;

        /// <summary>
        /// Both fields carry state between the Add methods during one PresentLines call, and both
        /// are reset at its start so each call begins fresh.
        /// </summary>
        private bool firstRowRendered = false;
        private int lineIndex = 1;

        /// <summary>
        /// Runtime constructor for wrapping an existing Java instance; the builders, style editor
        /// and action definition stay null on this path.
        /// </summary>
        public TimesheetLinesPresenter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TimesheetLinesPresenter(Context context, PlacementSheetStyleEditor styleEditor, SheetActionDefinition actionDefinition)
        {
            this.styleEditor = styleEditor;
            this.templateViewBuilder = new SheetTemplateViewBuilder(context, styleEditor);
            this.lineViewBuilder = new SheetHourLineViewBuilder(context, styleEditor);
            this.actionDefinition = actionDefinition;
        }

        public void PresentLines(ViewGroup areaView, Core.Model.Timesheet.Placement placement)
        {
            // ClearAll belongs to the base presenter; a false result stops here and no rows are
            // added.
            if (!ClearAll(areaView))
            {
                return; // Cancel when failed to clear properly
            }

            if (placement == null || (!placement.CanSubmitTimesheet() && !placement.IsFinal()))
            {
                return; // Cancel presentation when no placement is defined, or it can't be submitted and is not final
            }

            firstRowRendered = false;
            lineIndex = 1;

            // Present filled lines first
            AddFilledBillableLines(areaView, placement.WorkingHoursLines, placement.IsFinal());
            AddFilledKilometerLines(areaView, placement.KilometersLines, placement.IsFinal());
            AddFilledNonBillableLines(areaView, placement.OtherHoursLines, placement.IsFinal());

            // Template rows come after all filled lines. With two working-hours lines and one
            // kilometre line, the filled rows are numbered 1, 2 and 3, and the templates below
            // them carry no number.
            AddBillableTemplateRows(areaView, placement.FilteredWorkingHoursLineTemplates, placement.WorkingHoursLines);
            AddKilometerTemplateRows(areaView, placement.FilteredKilometersLineTemplates, placement.KilometersLines);
            AddNonBillableTemplateRows(areaView, placement.FilteredOtherHoursLineTemplate, placement.OtherHoursLines);

            AddMemoRow(areaView, placement.MemoLineTemplate, placement.MemoLine, placement.IsFinal());
        }

        private void AddSeperatorIfNeeded(ViewGroup parent)
        {
            // There is no separator before the first row, so three rows get exactly two
            // separators, each as tall as ItemSeperatorSize and as wide as the parent.
            if (!firstRowRendered) return;

            View seperator = new View(parent.Context);
            seperator.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, this.styleEditor.GetDimension(SheetDimension.ItemSeperatorSize));

            parent.AddView(seperator);
        }

        private void AddFilledBillableLines(ViewGroup area, List<WorkingHoursLine> lines, bool presentAsFinal)
        {
            if (lines == null) return;

            foreach (var line in lines)
            {
                AddSeperatorIfNeeded(area);

                View clickable = null;
                // Working-hours lines use the billable template colour and take their row number
                // from the shared counter.
                var lineView = lineViewBuilder.CreateLineRow(lineIndex, line, styleEditor.GetColorSetting(SheetColor.TemplateBillableHours), presentAsFinal, out clickable);

                // In C# each foreach iteration has its own variable, so each handler captures its
                // own line.
                this.ApplyClickHandler(clickable, (s, e) => actionDefinition.BillableLineClickAction(line));

                area.AddView(lineView);

                lineIndex++;
                firstRowRendered = true;
            }
        }

        private void AddFilledKilometerLines(ViewGroup area, List<KilometersLine> lines, bool presentAsFinal)
        {
            if (lines == null) return;

            foreach (var line in lines)
            {
                AddSeperatorIfNeeded(area);

                View clickable = null;
                // Kilometre lines use the same billable colour as working-hours lines and carry on
                // the numbering.
                var lineView = lineViewBuilder.CreateLineRow(lineIndex, line, styleEditor.GetColorSetting(SheetColor.TemplateBillableHours), presentAsFinal, out clickable);

                this.ApplyClickHandler(clickable, (s, e) => actionDefinition.KilometerLineClickAction(line));

                area.AddView(lineView);

                lineIndex++;
                firstRowRendered = true;
            }
        }

        private void AddFilledNonBillableLines(ViewGroup area, List<HoursLine> lines, bool presentAsFinal)
        {
            if (lines == null) return;

            foreach (var line in lines)
            {
                AddSeperatorIfNeeded(area);

                View clickable = null;
                // Other-hours lines use the non-billable colour and take the numbers after the
                // working-hours and kilometre lines.
                var lineView = lineViewBuilder.CreateLineRow(lineIndex, line, styleEditor.GetColorSetting(SheetColor.TemplateNonBillableHours), presentAsFinal, out clickable);

                this.ApplyClickHandler(clickable, (s, e) => actionDefinition.NonBillableLineClickAction(line));

                area.AddView(lineView);

                lineIndex++;
                firstRowRendered = true;
            }
        }

        private void AddBillableTemplateRows(ViewGroup area, List<WorkingHoursLineTemplate> templates, List<WorkingHoursLine> lines)
        {
            if (templates == null) return;

            foreach (var template in templates)
            {
                AddSeperatorIfNeeded(area);

                View clickable = null;
                var lineView = templateViewBuilder.CreateTemplateRow(template, styleEditor.GetColorSetting(SheetColor.TemplateBillableHours), out clickable);

                this.ApplyClickHandler(clickable, (s,e) => actionDefinition.BillableHoursTemplateClickAction(template));

                area.AddView(lineView);

                // Template rows count as rendered for separators but leave lineIndex unchanged.
                firstRowRendered = true;
            }
        }

        private void AddKilometerTemplateRows(ViewGroup area, List<KilometersLineTemplate> templates, List<KilometersLine> lines)
        {
            if (templates == null) return;

            foreach (var template in templates)
            {
                AddSeperatorIfNeeded(area);

                View clickable = null;
                var lineView = templateViewBuilder.CreateTemplateRow(template, styleEditor.GetColorSetting(SheetColor.TemplateBillableHours), out clickable);
                area.AddView(lineView);

                this.ApplyClickHandler(clickable, (s, e) => actionDefinition.KilometersTemplateClickAction(template));

                firstRowRendered = true;
            }
        }

        /// <summary>
        /// Other-hours templates become a single row for the whole OtherHoursLineTemplate, shown
        /// only when its FilteredTemplates list has entries; a click passes the whole template
        /// object.
        /// </summary>
        private void AddNonBillableTemplateRows(ViewGroup area, OtherHoursLineTemplate template, List<HoursLine> lines)
        {
            if (template == null) return;
            if (template.FilteredTemplates == null || template.FilteredTemplates.Count == 0) return;
            
            AddSeperatorIfNeeded(area);

            View clickable = null;
            var lineView = templateViewBuilder.CreateTemplateRow(template, styleEditor.GetColorSetting(SheetColor.TemplateNonBillableHours), out clickable);

            this.ApplyClickHandler(clickable, (s,e) => actionDefinition.NonBillableHoursTemplateClickAction(template));

            area.AddView(lineView);

            firstRowRendered = true;
        }

        private void AddMemoRow(ViewGroup area, MemoLineTemplate template, MemoLine line, bool isFinal)
        {
            if (template == null) return;

            AddSeperatorIfNeeded(area);

            View clickable = null;
            var memoColor = styleEditor.GetColorSetting(SheetColor.TemplateMemo);
            // On a final placement the memo colour is faded through WithTransparency, and
            // CreateTemplateRow uses that faded colour for the later separators, the squares and
            // the container.
            var lineView = templateViewBuilder.CreateTemplateRow(template, isFinal ? memoColor.WithTransparency(FinalizedTransparency) : memoColor, out clickable);

            // A memo counts as present only when the line exists and its text is non-empty; it
            // then replaces the template description and swaps the indicator icon.
            bool showMemo = line != null && !String.IsNullOrEmpty(line.Memo);
            if (showMemo)
            {
                // Show memo line item
                ImageView memoIndicatorView = lineView.FindViewById<ImageView>(Resource.Id.image_item_indicator);
                AppCompatTextView descriptionView = lineView.FindViewById<AppCompatTextView>(Resource.Id.text_template_content);

                memoIndicatorView.SetImageDrawable(ContextCompat.GetDrawable(area.Context, Resource.Drawable.ic_drawable_action_copytoall));
                descriptionView.Text = line.Memo;
            }

            // On a final placement, a row without a memo is hidden with Gone but is still added
            // and still sets firstRowRendered. The indicator shows the lock icon, replacing any
            // memo icon set above.
            if (isFinal)
            {
                lineView.Visibility = showMemo ? ViewStates.Visible : ViewStates.Gone;

                ImageView lockView = lineView.FindViewById<ImageView>(Resource.Id.image_item_indicator);
                lockView.SetImageDrawable(ContextCompat.GetDrawable(area.Context, Resource.Drawable.ic_drawable_action_lock));
            }

            // The memo click handler is attached whether or not the placement is final.
            this.ApplyClickHandler(clickable, (s, e) => actionDefinition.MemoClickAction());

            area.AddView(lineView);

            firstRowRendered = true;
            
        }
    }
}
