namespace MileFen.Core.Enums;

/// <summary>
/// None is the default value and means not yet validated.
/// </summary>
public enum InputFieldContentState
{
    None,
    Success,
    Error,
}
