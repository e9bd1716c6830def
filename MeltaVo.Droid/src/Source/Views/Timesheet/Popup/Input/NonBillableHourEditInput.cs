/*
 * Holds the edit input for a non-billable hours line: the other-hours template it was created from
 * and the hours line template the user selects, on top of the base placement and week state.
 */
using System;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Templates;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Input
{
    public class NonBillableHourEditInput : HourEditInput
    {
        public NonBillableHourEditInput(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {            
        }

        public NonBillableHourEditInput(Placement placement, OtherHoursLineTemplate template) : base(placement)
        {
            NonBillableTemplate = template;            
        }

        public OtherHoursLineTemplate NonBillableTemplate { get; set; }
        public HoursLineTemplate SelectedTemplate { get; set; }
    }
}
