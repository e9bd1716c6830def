/*
 * Builds the expandable footer of a placement timesheet card inside a given container and keeps it
 * in step with its dropdown state. PresentFooterForPlacement first clears the container and
 * earlier dropdown subscriptions. It then creates the footer through SheetFooterViewBuilder,
 * subscribes to its dropdown, fills it from the placement and adds it to the container. A
 * placement without hour lines gets a trigger label plus a hint message. Otherwise the trigger
 * shows the total hours in bold, and a legend lists each line from the non-null working-hours,
 * kilometre and other-hours lists, built by SheetFooterLineViewBuilder. Dropdown changes rotate
 * the expand arrow and call the collapse or expand action from the SheetActionDefinition.
 */
using System;
using System.Collections.Generic;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions;
using static MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual.TimesheetTexts;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.Footer
{
    public class TimesheetFooterPresenter : PlacementDataViewPresenter
    {
        private PlacementSheetStyleEditor styleEditor;

        private SheetFooterViewBuilder footerViewBuilder;
        private SheetFooterLineViewBuilder lineBuilder;

        private SheetActionDefinition actionDefinition;

        /// <summary>
        /// Holds the footer created by the latest PresentFooterForPlacement call;
        /// OnFooterStateChanged looks up the expand arrow in it.
        /// </summary>
        View footerView = null;

        /// <summary>
        /// Maps each subscribed dropdown to the exact delegate used, so ClearAllEventHandlers can
        /// detach that same handler and drop the reference to the layout.
        /// </summary>
        private Dictionary<LinearDropdownLayout, EventHandler<DropdownStateChangedEventArgs>> dropdownChangeHandlers;

        public TimesheetFooterPresenter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public TimesheetFooterPresenter(Android.Content.Context context, PlacementSheetStyleEditor styleEditor, SheetActionDefinition actionDefinition)
        {
            footerViewBuilder = new SheetFooterViewBuilder(context, styleEditor);
            lineBuilder = new SheetFooterLineViewBuilder(context, styleEditor);

            this.styleEditor = styleEditor;
            this.actionDefinition = actionDefinition;

            dropdownChangeHandlers = new Dictionary<LinearDropdownLayout, EventHandler<DropdownStateChangedEventArgs>>();
        }

        /// <summary>
        /// Handlers are detached before the base class clears the container, and this happens even
        /// when the base result is false.
        /// </summary>
        protected override bool ClearAll(ViewGroup viewGroup)
        {
            ClearAllEventHandlers();
            return base.ClearAll(viewGroup);
        }

        public void ClearAllEventHandlers()
        {
            foreach (var entry in dropdownChangeHandlers)
            {
                entry.Key.DropdownStateChanged -= entry.Value;
            }

            dropdownChangeHandlers.Clear();
        }

        public void PresentFooterForPlacement(ViewGroup wrapperArea, Placement placement, ISheetTranslator sheetTranslator = null)
        {
            // When the base class reports that the container could not be cleared, no footer is
            // built and the previous footerView stays in place.
            if (!ClearAll(wrapperArea)) return;

            LinearDropdownLayout dropLayout = null;

            footerView = footerViewBuilder.CreateFooterView(styleEditor, out dropLayout);

            // ClearAll has just emptied the dictionary, so Add does not meet a duplicate key for
            // this layout.
            dropdownChangeHandlers.Add(dropLayout, OnFooterStateChanged);
            dropLayout.DropdownStateChanged += OnFooterStateChanged;

            LoadPlacementViews(footerView, placement, sheetTranslator);
            wrapperArea.AddView(footerView);
        }

        private void OnFooterStateChanged(object sender, DropdownStateChangedEventArgs args)
        {
            if (footerView != null)
            {
                var expandArrow = footerView.FindViewById<ImageView>(Resource.Id.footer_expand_arrow);
                // The arrow sits at 0 degrees when collapsed and is turned 180 degrees for any
                // other state.
                expandArrow.Rotation = args.NewState == LinearDropdownState.Collapsed ? 0 : 180;
            }

            // Only Collapsed and Expanded invoke an action; the arrow update above runs first
            // regardless of the state.
            if (args.NewState == LinearDropdownState.Collapsed)
            {
                actionDefinition.FooterCollapsedAction();
            }
            else if (args.NewState == LinearDropdownState.Expanded)
            {
                actionDefinition.FooterExpandAction();
            }
        }

        private void LoadPlacementViews(View footer, Placement placement, ISheetTranslator translator)
        {
            if (footer == null || placement == null) return;

            // Without hour lines, the footer shows a plain trigger label and a visible hint
            // message, and no legend is built.
            if (!placement.HasHourLines())
            {
                SetFooterDropdownTriggerText(footer, Translate(translator, MoreInformationNoHoursText));
                SetFooterDropdownContentMessage(footer, Translate(translator, MoreInformationNoHoursHintText));
            }
            else
            {
                // With a null translator, Translate returns an empty string, so the message then
                // starts with a space before the total.
                var fmtMessage = $"{Translate(translator, MoreInformationHoursText)} {placement.TotalHoursText}";

                var builder = new SpannableStringBuilder(fmtMessage);

                // Bolds from the first occurrence of the total text to the end. For example, with
                // a translated text of "Hours" and a total of "8.5", the message is "Hours 8.5";
                // IndexOf gives 6, so characters 6 to 9 are bold.
                builder.SetSpan(new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Bold), fmtMessage.IndexOf(placement.TotalHoursText), fmtMessage.Length, SpanTypes.ExclusiveExclusive);

                SetFormattedFooterDropdownTriggerText(footer, builder);

                LoadPlacementLineLegenda(footer, placement);
            }
        }

        private string Translate(ISheetTranslator translator, TimesheetTexts textKey, string defValue = "")
        {
            return translator != null ? translator.Translate(textKey) : defValue;
        }

        private void SetFooterDropdownContentMessage(View footer, string message)
        {
            var contentMessage = footer.FindViewById<AppCompatTextView>(Resource.Id.footer_message);

            contentMessage.Visibility = ViewStates.Visible;
            contentMessage.Text = message;
        }

        private void LoadPlacementLineLegenda(View footer, Placement placement)
        {
            var contentMessage = footer.FindViewById<AppCompatTextView>(Resource.Id.footer_message);
            contentMessage.Visibility = ViewStates.Gone;

            var legendaLayout = footer.FindViewById<LinearLayout>(Resource.Id.footer_legenda);

            var totalFooterLineCount = CalculateTotalFooterLineCount(placement);

            var renderedFooterLineCount = 1;

            if (placement.WorkingHoursLines != null)
            {
                foreach (var line in placement.WorkingHoursLines)
                {
                    var lineDateText = line.Description;
                    // Missing department or project descriptions become empty strings before they
                    // reach the line builder.
                    var lineDepartmentText = line != null && !string.IsNullOrEmpty(line.DepartmentDescription) ? line.DepartmentDescription : string.Empty;
                    var lineProjectText = line != null && !string.IsNullOrEmpty(line.ProjectDescription) ? line.ProjectDescription : string.Empty;

                    var workingHourLineView = lineBuilder.CreateFooterLineView(line, styleEditor.GetColorSetting(SheetColor.TemplateBillableHours), renderedFooterLineCount, lineDateText, lineDepartmentText, lineProjectText, placement.IsFinal());

                    legendaLayout.AddView(workingHourLineView);

                    if (renderedFooterLineCount < totalFooterLineCount)
                    {
                        var lineSeperator = new View(footer.Context);
                        lineSeperator.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, styleEditor.GetDimension(SheetDimension.FooterLineSeperatorSize));
                        legendaLayout.AddView(lineSeperator);
                    }

                    renderedFooterLineCount++;
                }
            }

            if (placement.KilometersLines != null)
            {
                foreach (var line in placement.KilometersLines)
                {
                    var lineDateText = line.Description;
                    var lineDepartmentText = line != null && !string.IsNullOrEmpty(line.DepartmentDescription) ? line.DepartmentDescription : string.Empty;
                    var lineProjectText = line != null && !string.IsNullOrEmpty(line.ProjectDescription) ? line.ProjectDescription : string.Empty;

                    // Kilometre lines use the billable-hours template colour, the same as
                    // working-hours lines.
                    var kilometerLineView = lineBuilder.CreateFooterLineView(line, styleEditor.GetColorSetting(SheetColor.TemplateBillableHours), renderedFooterLineCount, lineDateText, lineDepartmentText, lineProjectText, placement.IsFinal());

                    legendaLayout.AddView(kilometerLineView);

                    if (renderedFooterLineCount < totalFooterLineCount)
                    {
                        var lineSeperator = new View(footer.Context);
                        lineSeperator.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, styleEditor.GetDimension(SheetDimension.FooterLineSeperatorSize));
                        legendaLayout.AddView(lineSeperator);
                    }

                    renderedFooterLineCount++;
                }
            }

            if (placement.OtherHoursLines != null)
            {
                foreach (var line in placement.OtherHoursLines)
                {
                    // Other-hours lines use the non-billable colour and pass empty department and
                    // project texts.
                    var othersLineView = lineBuilder.CreateFooterLineView(line, styleEditor.GetColorSetting(SheetColor.TemplateNonBillableHours), renderedFooterLineCount, line.Description, string.Empty, string.Empty, placement.IsFinal());

                    legendaLayout.AddView(othersLineView);

                    if (renderedFooterLineCount < totalFooterLineCount)
                    {
                        var lineSeperator = new View(footer.Context);
                        lineSeperator.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, styleEditor.GetDimension(SheetDimension.FooterLineSeperatorSize));
                        legendaLayout.AddView(lineSeperator);
                    }

                    renderedFooterLineCount++;
                }
            }
        }

        /// <summary>
        /// Adds up the counts of the non-null line lists; a null placement, or lists that are all
        /// null, give 0.
        /// </summary>
        private int CalculateTotalFooterLineCount(Placement placement)
        {
            var totalFooterLineCount = 0;

            if (placement == null) return totalFooterLineCount;

            if (placement.WorkingHoursLines != null)
            {
                totalFooterLineCount += placement.WorkingHoursLines.Count;
            }

            if (placement.KilometersLines != null)
            {
                totalFooterLineCount += placement.KilometersLines.Count;
            }

            if (placement.OtherHoursLines != null)
            {
                totalFooterLineCount += placement.OtherHoursLines.Count;
            }

            return totalFooterLineCount;
        }

        /// <summary>
        /// Sets styled text, keeping spans such as the bold total; the plain-string variant below
        /// is used for the no-hours label.
        /// </summary>
        private void SetFormattedFooterDropdownTriggerText(View footer, Java.Lang.ICharSequence text)
        {
            var triggerText = footer.FindViewById<AppCompatTextView>(Resource.Id.footer_dropdown_trigger_text);
            triggerText.TextFormatted = text;
        }

        private void SetFooterDropdownTriggerText(View footer, string text)
        {
            var triggerText = footer.FindViewById<AppCompatTextView>(Resource.Id.footer_dropdown_trigger_text);
            triggerText.Text = text;
        }
    }
}
