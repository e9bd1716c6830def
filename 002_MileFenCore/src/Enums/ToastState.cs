namespace MileFen.Core.Enums;

/// <summary>
/// Neutral is the default value.
/// </summary>
public enum ToastState
{
    Neutral,
    Positive,
    Negative
}
