namespace MileFen.Core.Enums;

/// <summary>
/// Neutral is the default value.
/// </summary>
public enum ToastState
{
    Neutral,
    Positive,
    Negative,
    // Names used by callers for the values above
    Success = Positive,
    Error = Negative,
    Failure = Negative,
    Red = Negative,
    ErrorInformation = Negative,
    Warning = Negative,
    Info = Neutral,
    Information = Neutral,
    Normal = Neutral,
    Gray = Neutral
}
