/*
 * Header sizes; Default is the zero value, distinct from Large and Small.
 */
namespace MileFen.Core.Enums;

public enum HeaderContentState
{
    Default,
    Large,
    Small,
}
