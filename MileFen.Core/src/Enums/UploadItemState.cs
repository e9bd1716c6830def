namespace MileFen.Core.Enums;

/// <summary>
/// Uploading is the default value; only ErrorRetry allows a retry.
/// </summary>
public enum UploadItemState
{
    Uploading,
    Processing,
    ErrorRetry,
    ErrorNoRetry,
    Success,
    Idle,
    Canceling,
    // Names used by callers for the values above
    Failed = ErrorNoRetry,
    Error = ErrorRetry,
    Done = Success,
    Uploaded = Success
}
