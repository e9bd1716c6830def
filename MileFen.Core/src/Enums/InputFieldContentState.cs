namespace MileFen.Core.Enums;

/// <summary>
/// None is the default value and means not yet validated.
/// </summary>
public enum InputFieldContentState
{
    None,
    Success,
    Error,
    Populated,
    // Names used by callers for the values above
    Default = None,
    Normal = None,
    Regular = None,
    Invalid = Error,
    HintMessageNegative = Error,
    Valid = Success,
}
