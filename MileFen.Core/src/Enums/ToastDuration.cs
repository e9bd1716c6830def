namespace MileFen.Core.Enums;

/// <summary>
/// Short is the default value.
/// </summary>
public enum ToastDuration 
{
    Short,
    Long,
    Medium,
    // Names used by callers for the values above
    MEDIUM = Medium,
    Default = Long,
    LengthShort = Short
}
