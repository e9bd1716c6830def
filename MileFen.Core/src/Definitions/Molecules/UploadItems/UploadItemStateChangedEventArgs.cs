/*
 * Event payload carrying an upload item's previous and new UploadItemState for change handlers.
 */
using System;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.UploadItems
{
    public class UploadItemStateChangedEventArgs : EventArgs
    {
        public UploadItemState OldState { get; set; }
        public UploadItemState NewState { get; set; }
    }
}
