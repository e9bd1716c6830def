namespace MileFen.Core.Enums;

/// <summary>
/// Normal is the default value.
/// </summary>
public enum PincodeFieldContentState
{
    Normal,
    Error,
    // Names used by callers for the values above
    ErrorAll = Error
}
