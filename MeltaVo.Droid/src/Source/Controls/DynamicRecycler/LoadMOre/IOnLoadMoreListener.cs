/*
 * Single-method listener given the item count and the highest last visible position.
 */
namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.LoadMOre
{
    public interface IOnLoadMoreListener
    {
        void LoadMore(int itemsCount, int maxLastVisiblePosition);
    }
}
