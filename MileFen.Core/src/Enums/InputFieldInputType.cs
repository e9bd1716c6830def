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
    Phone,
    Username,
    // Names used by callers for the values above
    Email = EmailAddress,
    Number = NumberOnly,
    Numeric = NumberOnly,
    PhoneNumber = Phone,
}
