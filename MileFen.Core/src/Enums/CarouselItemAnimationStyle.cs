/*
 * Carousel item animations; the zero default is FadeSlideLeft, not None.
 */
namespace MileFen.Core.Enums;

public enum CarouselItemAnimationStyle
{
    FadeSlideLeft,
    None,
    SnapCenter,
}
