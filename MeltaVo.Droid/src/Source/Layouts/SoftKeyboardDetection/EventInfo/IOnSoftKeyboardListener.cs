/*
 * Listener for the soft keyboard being shown, with its height, or hidden.
 */
namespace MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection.EventInfo
{
    public interface IOnSoftKeyboardListener
    {
        void OnKeyboardShown(int height);
        void OnKeyboardHidden();
    }
}
