/*
 * Picks no scrollbar, a vertical one or a horizontal one for the dynamic recycler.
 */
namespace MeltaVo.Droid.Source.Controls.DynamicRecycler
{
    public enum DynamicRecyclerScrollbarOrientation
    {
        NoScrollbar,
        VerticalScrollbar,
        HorizontalScrollbar
    }
}
