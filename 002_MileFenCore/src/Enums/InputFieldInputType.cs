namespace MileFen.Core.Enums;

/// <summary>
/// Picks the kind of keyboard and input; Default is the default value.
/// </summary>
public enum InputFieldInputType
{
    Default,
    Decimal,
    Password,
    NewPassword,
    EmailAddress,
    NumberOnly,
}
