/*
 * Whether a rotation is relative to the view itself or to its parent.
 */
namespace MeltaVo.Droid.Source.Controls.RotatingImage
{
    public enum RotationRelativity
    {
        Self,
        Parent
    }
}
