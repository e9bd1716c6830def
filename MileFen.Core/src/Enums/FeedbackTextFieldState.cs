namespace MileFen.Core.Enums;

/// <summary>
/// Strikethrough is a fourth state beside the validation results.
/// </summary>
public enum FeedbackTextFieldState
{
    Idle,
    Success,
    Error,
    Strikethrough,
    // Names used by callers for the values above
    Default = Idle,
    NegativeTint = Error
}
