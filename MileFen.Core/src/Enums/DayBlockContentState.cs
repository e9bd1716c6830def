/*
 * Day block content states: empty, filled or disabled.
 */
namespace MileFen.Core.Enums;

public enum DayBlockContentState
{
    Empty,
    Filled,
    Disabled,
}
