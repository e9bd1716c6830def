/*
 * Listener given a wheel with its previous and new selected values.
 */
namespace MeltaVo.Droid.Source.Controls.PickerWheel.Listeners
{
    public interface IWheelSelectionChangListener
    {
        void OnChanged(BaseWheel wheelView, int oldValue, int newValue);
    }
}
