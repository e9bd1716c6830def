namespace MileFen.Core.Enums;

/// <summary>
/// None is the default value and means no animation.
/// </summary>
public enum ListViewItemAnimationStyle
{
    None,
    ScaleSlideTopLeft,
    SlideInBottomSlideOutLeft,
    FadeAndSlideToTop,
    // Names used by callers for the values above
    Default = None
}
