/*
 * Delegate type with no parameters and no return value, for an animation action.
 */
namespace MeltaVo.Droid.Source.Plugins.AppInteraction
{
    public delegate void AnimationAction();
}
