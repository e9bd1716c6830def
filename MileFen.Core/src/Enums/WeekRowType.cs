/*
 * Week row types, duration or distance; Duration is the zero default.
 */
namespace MileFen.Core.Enums;

public enum WeekRowType
{
    Duration,
    Distance
}
