namespace MeltaVo.Droid.Source.Controls.PickerWheel.ParcelableState
{
    /// <summary>
    /// A run of item indexes: Count items from First on; the empty range has Count 0.
    /// </summary>
    public class ItemRange
    {
        public ItemRange() : this(0, 0)
        {
        }

        public ItemRange(int first, int count)
        {
            First = first;
            Count = count;
        }

        public int First { get; }

        public int Count { get; }

        public int Last => First + Count - 1;

        public bool Contains(int index) => index >= First && index <= Last;
    }
}
