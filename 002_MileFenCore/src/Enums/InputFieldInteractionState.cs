namespace MileFen.Core.Enums;

/// <summary>
/// Idle is the default value; ReadOnly blocks editing.
/// </summary>
public enum InputFieldInteractionState
{
    Idle,
    Active,
    ReadOnly,
}
