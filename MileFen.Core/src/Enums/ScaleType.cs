namespace MileFen.Core.Enums;

/// <summary>
/// Undefined is the default value, so no scaling mode is chosen unless one is set.
/// </summary>
public enum ScaleType
{
    Undefined,
    AspectFill,
    AspectFitXY,
    AspectFitX,
    AspectFitY,
    // Names used by callers for the values above
    CenterCrop = AspectFill,
    None = Undefined
}
