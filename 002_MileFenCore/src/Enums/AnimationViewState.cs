namespace MileFen.Core.Enums;

/// <summary>
/// Stop is listed first, so a default value of this enum is Stop.
/// </summary>
public enum AnimationViewState
{
    Stop,
    Start,
    Pause,
}
