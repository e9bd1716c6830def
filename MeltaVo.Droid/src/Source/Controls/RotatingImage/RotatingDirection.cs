/*
 * Direction of an image rotation, forward or backward.
 */
namespace MeltaVo.Droid.Source.Controls.RotatingImage
{
    public enum RotatingDirection
    {
        Forward,
        Backward
    }
}
