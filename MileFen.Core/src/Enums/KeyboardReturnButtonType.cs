namespace MileFen.Core.Enums;

/// <summary>
/// Return is the default value.
/// </summary>
public enum KeyboardReturnButtonType
{
    Return,
    Done,
    Search,
    Next,
    Go,
    // Names used by callers for the values above
    ActionNext = Next
}
