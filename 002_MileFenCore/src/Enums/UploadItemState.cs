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
    Success
}
