/*
 * Carries one IsAnimatingUpdate flag, fixed in the constructor; the class derives from object, not
 * EventArgs.
 */
namespace MeltaVo.Droid.Source.Widgets.SelectionWidget
{
    public class SelectionAnimationStateChangedEventArgs
    {
        public SelectionAnimationStateChangedEventArgs(bool isAnimatingUpdate)
            : base()
        {
            IsAnimatingUpdate = isAnimatingUpdate;
        }

        public bool IsAnimatingUpdate { get; private set; }
    }
}
