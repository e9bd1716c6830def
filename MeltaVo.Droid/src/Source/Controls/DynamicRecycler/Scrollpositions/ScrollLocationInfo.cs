/*
 * Immutable pair of an adapter position and a top offset, set once with no validation.
 */
namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.Scrollpositions
{
    public class ScrollLocationInfo
    {
        public ScrollLocationInfo(int adapterPosition, float topOffset)
        {
            AdapterPosition = adapterPosition;
            TopOffset = topOffset;
        }

        public int AdapterPosition { get; private set; }

        public float TopOffset { get; private set; }
    }
}
