namespace MileFen.Core.Enums;

/// <summary>
/// None is the default value and means no result is shown.
/// </summary>
public enum DatePickerContentState
{
    None,
    Success,
    Error,
}
