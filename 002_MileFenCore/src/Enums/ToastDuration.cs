namespace MileFen.Core.Enums;

/// <summary>
/// Short is the default value.
/// </summary>
public enum ToastDuration 
{
    Short,
    Long
}
