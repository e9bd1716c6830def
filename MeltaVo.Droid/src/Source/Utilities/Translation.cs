/*
 * Axis choice for a translation: horizontal or vertical.
 */
namespace MeltaVo.Droid.Source.Utilities
{
    public enum Translation
    {
        Horizontal,
        Vertical
    }
}
