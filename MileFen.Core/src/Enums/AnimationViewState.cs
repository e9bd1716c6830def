namespace MileFen.Core.Enums;

/// <summary>
/// Stop is listed first, so a default value of this enum is Stop.
/// </summary>
public enum AnimationViewState
{
    Stop,
    Start,
    Pause,
    // Names used by callers for the values above
    Play = Start,
    Playing = Start,
    Moving = Start,
    ShowingAnimationLoop = Start,
    Stopped = Stop,
    NoAnimation = Stop,
    Hidden = Stop,
}
