namespace MileFen.Core.Enums;

/// <summary>
/// None is the default value.
/// </summary>
public enum TimePickerContentState
{
    None,
    Success,
    Error,
}
