namespace MileFen.Core.Enums;

/// <summary>
/// Mirrors InputFieldInteractionState for the multi-line field.
/// </summary>
public enum MultiLineInputFieldInteractionState
{
    Idle,
    Active,
    ReadOnly,
    // Names used by callers for the values above
    Default = Idle,
    Normal = Idle,
}
