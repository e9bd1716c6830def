namespace MileFen.Core.Enums;

/// <summary>
/// Vertical is the default value.
/// </summary>
public enum ViewOrientation
{
    Vertical,
    Horizontal,
    // Names used by callers for the values above
    VERTICAL = Vertical,
    HORIZONTAL = Horizontal
}
