/*
 * Image sizing modes for the what's-new modal; PriorityImage is zero.
 */
namespace MileFen.Core.Enums;

public enum WhatsNewModalViewImageSizeMode
{
    PriorityImage,
    PriorityContent,
    ExpandedWithContent,
    ExpandedWithFixedBottomItem,
    AspectFit
}
