/*
 * Fixes the result receiver's input type to NonBillableHourEditInput, so implementers get
 * CommitEdits and TrashEdits with that input; the JNI constructor serves the Android runtime.
 */
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Result
{
    public abstract class NonBillableHourLineEditResultReceiver : TimesheetLineEditResultReceiver<NonBillableHourEditInput>
    {
        protected NonBillableHourLineEditResultReceiver(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {            
        }

        protected NonBillableHourLineEditResultReceiver() 
        {            
        }
    }
}
