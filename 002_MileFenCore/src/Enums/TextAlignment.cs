namespace MileFen.Core.Enums;

/// <summary>
/// Start is the default value.
/// </summary>
public enum TextAlignment
{
    Start,
    Center,
    End,
}
