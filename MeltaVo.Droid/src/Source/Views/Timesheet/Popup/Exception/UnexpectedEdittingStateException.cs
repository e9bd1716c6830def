/*
 * Exception signalling an unexpected timesheet editing state, carrying either a default message or
 * one supplied by the caller.
 */
using System;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Exception {
    public class UnexpectedEdittingStateException : System.InvalidOperationException {
        public UnexpectedEdittingStateException() : this("Unexpected timesheet editting state") { }

        public UnexpectedEdittingStateException(string msg) : base(msg) { }
    }
}
