/*
 * Interaction states of an input field, with many alias names that map onto Active, Idle or
 * ReadOnly.
 */
namespace MileFen.Core.Enums;

public enum InputFieldInteractionState
{
    Idle,
    Active,
    ReadOnly,
    ReadOnlyButtonEnabled,
    Error,
    // Names used by callers for the values above
    Activate = Active,
    /// <summary>
    /// Aliases share their target's value, so ToString on such a value may return any of its names.
    /// </summary>
    Focused = Active,
    Focussed = Active,
    Engaged = Active,
    Editing = Active,
    Typing = Active,
    Touched = Active,
    Default = Idle,
    Normal = Idle,
    None = Idle,
    Enabled = Idle,
    Unfocused = Idle,
    NotEditing = Idle,
    NeutralNotFocused = Idle,
    UnTouched = Idle,
    Pending = Idle,
    Disabled = ReadOnly,
    ContentDisabled = ReadOnly,
}
