namespace MileFen.Core.Enums;

/// <summary>
/// Strikethrough is a fourth state beside the validation results.
/// </summary>
public enum FeedbackTextFieldState
{
    Idle,
    Success,
    Error,
    Strikethrough
}
