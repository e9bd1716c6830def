/*
 * Fixes the result receiver's input type to BillableHourEditInput, so implementers get CommitEdits
 * and TrashEdits with the billable input; the JNI handle constructor serves the Android runtime.
 */
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Result
{
    public abstract class BillableHourLineEditResultReceiver : TimesheetLineEditResultReceiver<BillableHourEditInput>
    {
        protected BillableHourLineEditResultReceiver(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {            
        }

        protected BillableHourLineEditResultReceiver()
        {            
        }
    }
}
