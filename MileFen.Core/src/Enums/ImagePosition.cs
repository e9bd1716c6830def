namespace MileFen.Core.Enums;

/// <summary>
/// MiddleCenter is listed first and is the default value.
/// </summary>
public enum ImagePosition
{
    MiddleCenter,
    MiddleLeft,
    MiddleRight,
    TopLeft,
    TopCenter,
    TopRight,
    BottomLeft,
    BottomCenter,
    BottomRight,
    // Names used by callers for the values above
    Bottom = BottomCenter
}
