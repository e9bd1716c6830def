/*
 * Nine origin positions in middle, top and bottom rows, with explicit values 0 to 8 that
 * reordering cannot change.
 */
namespace MileFen.Core.Enums
{
    public enum ScalingOrigin
    {
        MiddleCenter = 0,
        MiddleLeft = 1,
        MiddleRight = 2,
        TopLeft = 3,
        TopCenter = 4,
        TopRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8
    }
}
