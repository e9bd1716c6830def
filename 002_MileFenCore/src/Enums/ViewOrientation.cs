namespace MileFen.Core.Enums;

/// <summary>
/// Vertical is the default value.
/// </summary>
public enum ViewOrientation
{
    Vertical,
    Horizontal
}
