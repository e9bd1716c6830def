/*
 * Exception thrown when a timesheet edit is started before Initialize() was called, with a default
 * message saying so.
 */
using System;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Exception {
    public class EditorNotInitializedException : System.InvalidOperationException {
        public EditorNotInitializedException() :
            this("Failed to start timesheet-edit, because Initialize() was not called.") {}

        public EditorNotInitializedException(string msg) : base(msg) { }
    }
}
