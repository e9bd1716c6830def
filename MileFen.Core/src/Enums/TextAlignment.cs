namespace MileFen.Core.Enums;

/// <summary>
/// Start is the default value.
/// </summary>
public enum TextAlignment
{
    Start,
    Center,
    End,
    // Names used by callers for the values above
    Left = Start,
    Topleft = Start,
}
