/*
 * Font choices; System is the zero default value.
 */
namespace MileFen.Core.Enums;

public enum FontStyle
{
    System,
    RegularV1,
    RegularV2,
    Bold,
    SemiBold,
    Light,
    Medium
}
