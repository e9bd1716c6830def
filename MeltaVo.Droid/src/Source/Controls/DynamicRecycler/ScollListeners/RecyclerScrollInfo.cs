/*
 * Immutable record of one scroll callback: the recycler that scrolled and its horizontal and
 * vertical pixel deltas.
 */
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ScollListeners
{
    public class RecyclerScrollInfo
    {
        public RecyclerScrollInfo(RecyclerView recycler, int differenceX, int differenceY)
        {
            RecyclerView = recycler;
            DX = differenceX;
            DY = differenceY;
        }

        public RecyclerView RecyclerView { get; private set; }

        public int DX { get; private set; }

        public int DY { get;private set; }
    }
}
