/*
 * Holds the callbacks a timesheet sheet invokes when the user taps a line template, a saved line
 * or the memo, and when its footer expands or collapses. Billable entries map to working-hours
 * types, kilometre entries to kilometre types, and non-billable entries to other-hours templates
 * and plain hours lines. The parameterless constructor fills every slot with a no-op, so any
 * action can be invoked before a caller has replaced it through the settable properties.
 */
using System;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Core.Model.Timesheet.Templates;


namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation
{
    public class SheetActionDefinition : Java.Lang.Object
    {
        /// <summary>
        /// JNI handle constructor: no actions are assigned, so every property is null on this path.
        /// </summary>
        public SheetActionDefinition(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Each lambda ignores its argument and calls the empty StubAction. That lets each slot be
        /// invoked without a null check unless a caller later sets a slot to null.
        /// </summary>
        public SheetActionDefinition()
            : this(
                  billableTemplateClick: (nb) => StubAction(),
                  kilometersTemplateClick: (kl) => StubAction(),
                  nonBillabeTemplateClick: (hl) => StubAction(),
                  billableLineClick: (nb) => StubAction(),
                  kilometerLineClick: (kl) => StubAction(),
                  nonBillableLineClick: (hl) => StubAction(),
                  onMemoClick: () => StubAction(),
                  onFooterExpanded: () => StubAction(),
                  onFooterCollapsed: () => StubAction())
        {
        }

        /// <summary>
        /// Assigns the arguments as given; a null argument leaves that slot null.
        /// </summary>
        public SheetActionDefinition(Action<WorkingHoursLineTemplate> billableTemplateClick,
                Action<KilometersLineTemplate> kilometersTemplateClick,
                Action<OtherHoursLineTemplate> nonBillabeTemplateClick,
                Action<WorkingHoursLine> billableLineClick,
                Action<KilometersLine> kilometerLineClick,
                Action<HoursLine> nonBillableLineClick,
                Action onMemoClick,
                Action onFooterExpanded,
                Action onFooterCollapsed)
        {
            this.BillableHoursTemplateClickAction = billableTemplateClick;
            this.KilometersTemplateClickAction = kilometersTemplateClick;
            this.NonBillableHoursTemplateClickAction = nonBillabeTemplateClick;
            this.BillableLineClickAction = billableLineClick;
            this.KilometerLineClickAction = kilometerLineClick;
            this.NonBillableLineClickAction = nonBillableLineClick;
            this.MemoClickAction = onMemoClick;
            this.FooterExpandAction = onFooterExpanded;
            this.FooterCollapsedAction = onFooterCollapsed;
        }

        private static void StubAction() { }

        public Action<WorkingHoursLineTemplate> BillableHoursTemplateClickAction { get; set; }

        public Action<KilometersLineTemplate> KilometersTemplateClickAction { get; set; }

        public Action<OtherHoursLineTemplate> NonBillableHoursTemplateClickAction { get; set; }

        public Action MemoClickAction { get; set; }

        public Action FooterExpandAction { get; set; }

        public Action FooterCollapsedAction { get; set; }

        public Action<WorkingHoursLine> BillableLineClickAction { get; set; }

        public Action<KilometersLine> KilometerLineClickAction { get; set; }

        public Action<HoursLine> NonBillableLineClickAction { get; set; }
    }
}
