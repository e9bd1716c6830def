/*
 * Listener told which wheel was clicked and at which item index.
 */
namespace MeltaVo.Droid.Source.Controls.PickerWheel.Listeners
{
    public interface IWheelItemClickListener
    {
        void OnItemClicked(BaseWheel wheel, int itemIndex);
    }
}
