/*
 * Names the two axes a gradient can run along, with fixed numeric values.
 */
namespace MileFen.Core.Colors
{
    public enum GradientDirection
    {
        TopToBottom = 0,
        LeftToRight = 1
    }
}
