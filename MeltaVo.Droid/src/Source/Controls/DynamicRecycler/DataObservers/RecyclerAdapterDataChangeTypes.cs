/*
 * Enumerates adapter data-change kinds: everything changed, or a range changed, inserted, moved or
 * removed.
 */
namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.DataObservers
{
    public enum RecyclerAdapterDataChangeTypes
    {
        AllChanged,
        RangeChanged,
        RangeInserted,
        RangeMoved,
        RangeRemoved
    }
}
