/*
 * Describes an upload row with its progress, text, content height and state. It has commands to
 * cancel, delete, retry and preview, a flag for transition animations, and an event for state
 * changes.
 */
using System;
using MvvmCross.Commands;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules;

namespace MileFen.Core.Definitions.Molecules.UploadItems;

public interface IUploadItem
{
    float CurrentProgress { get; set; }
    string Text { get; set; }
    float ContentHeight { get; set; }
    UploadItemState State { get; set; }
    
    IMvxAsyncCommand CancelCommand { get; set; }
    IMvxAsyncCommand DeleteCommand { get; set; }
    IMvxAsyncCommand RetryCommand { get; set; }
    IMvxAsyncCommand PreviewCommand { get; set; }
    
    bool EnableTransitionAnimations { get; set; }

    event EventHandler<UploadItemStateChangedEventArgs> StateChanged;
}
