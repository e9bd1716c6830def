namespace MileFen.Core.Enums;

/// <summary>
/// None is the default value.
/// </summary>
public enum TimePickerContentState
{
    None,
    Success,
    Error,
    // Names used by callers for the values above
    AllRight = None,
    Unfocused = None,
    ContentError = Error,
}
