/*
 * Day block interaction states, idle or focused.
 */
namespace MileFen.Core.Enums;

public enum DayBlockInteractionState 
{
    Idle,
    Focus
}
