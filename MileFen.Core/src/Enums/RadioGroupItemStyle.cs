/*
 * Radio group item styles: a radio button or a check mark.
 */
namespace MileFen.Core.Enums;

public enum RadioGroupItemStyle
{
    RadioButton,
    CheckMark
}
