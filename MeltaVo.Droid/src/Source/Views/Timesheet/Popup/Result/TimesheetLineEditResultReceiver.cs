using Java.Lang;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;
using Object = Java.Lang.Object;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Result
{    
    /// <summary>
    /// Implement this class to receive the committed or trashed contents of a timesheet line edit
    /// </summary>
    public abstract class TimesheetLineEditResultReceiver<T> : Object where T : HourEditInput
    {
        /// <summary>
        /// Called when the user saves. It gets the editor's current input.
        /// </summary>
        public abstract void CommitEdits(T editContents);
        /// <summary>
        /// Called only after the user confirms deletion.
        /// </summary>
        public abstract void TrashEdits(T editContents);

        protected TimesheetLineEditResultReceiver()
        {
        }

        /// <summary>
        /// Android uses this to wrap an existing Java object.
        /// </summary>
        protected TimesheetLineEditResultReceiver(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            // This is required for Android to function.
        }
    }
}
