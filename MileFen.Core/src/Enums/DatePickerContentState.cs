namespace MileFen.Core.Enums;

/// <summary>
/// None is the default value and means no result is shown.
/// </summary>
public enum DatePickerContentState
{
    None,
    Success,
    Error,
    // Names used by callers for the values above
    Default = None,
    AllRight = None,
    Unfocused = None,
    ContentError = Error,
}
