/*
 * Holds whether a memo is being edited, which placement it belongs to and the memo text so far, in
 * a form that Json.NET can write and read back.
 */
using System;
using Android.Runtime;
using Newtonsoft.Json;
using MeltaVo.Core.Model.Timesheet;

namespace MeltaVo.Droid.Source.Views.Timesheet.State
{
    public class MemoEditState : Java.Lang.Object
    {
        /// <summary>
        /// This is the runtime wrapper constructor; it sets no fields.
        /// </summary>
        public MemoEditState(IntPtr javaRefence, JniHandleOwnership transfer) : base(javaRefence, transfer)
        {
        }

        public MemoEditState()
        {
        }

        public MemoEditState(bool isEditting, Placement placement, string currentText)
        {
            this.IsEdittingMemo = isEditting;
            this.PlacementForEdit = placement;
            this.MemoText = currentText;
        }

        /// <summary>
        /// [JsonProperty] lets Json.NET set these private setters when deserializing, so the edit
        /// flag and placement survive a round trip even though callers cannot change them.
        /// </summary>
        [JsonProperty]
        public bool IsEdittingMemo { get; private set; }

        [JsonProperty]
        public Placement PlacementForEdit { get; private set; }

        [JsonProperty]
        public string MemoText { get; set; }
    }
}
