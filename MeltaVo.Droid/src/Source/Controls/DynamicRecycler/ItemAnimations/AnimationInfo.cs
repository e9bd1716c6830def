/*
 * Holds plain records of item animations waiting to run: a move has one holder with its start and
 * end coordinates, and a change has the outgoing and the incoming holder with the same four
 * coordinates. All properties have setters, so holders and coordinates can be changed after
 * construction.
 */
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations
{
    /// <summary>
    /// Pending move and change animations of the item animator.
    /// </summary>
    public static class AnimationInfo
    {
        /// <summary>
        /// The distance is the difference of the pairs: from (0, 120) to (0, 40) is 80 px upward.
        /// </summary>
        public class MoveInfo
        {
            public MoveInfo(RecyclerView.ViewHolder holder, int fromX, int fromY, int toX, int toY)
            {
                Holder = holder;
                FromX = fromX;
                FromY = fromY;
                ToX = toX;
                ToY = toY;
            }

            public RecyclerView.ViewHolder Holder { get; set; }
            public int FromX { get; set; }
            public int FromY { get; set; }
            public int ToX { get; set; }
            public int ToY { get; set; }
        }

        /// <summary>
        /// Both holders share the one set of coordinates.
        /// </summary>
        public class ChangeInfo
        {
            public ChangeInfo(RecyclerView.ViewHolder oldHolder, RecyclerView.ViewHolder newHolder, int fromX, int fromY, int toX, int toY)
            {
                OldHolder = oldHolder;
                NewHolder = newHolder;
                FromX = fromX;
                FromY = fromY;
                ToX = toX;
                ToY = toY;
            }

            public RecyclerView.ViewHolder OldHolder { get; set; }
            public RecyclerView.ViewHolder NewHolder { get; set; }
            public int FromX { get; set; }
            public int FromY { get; set; }
            public int ToX { get; set; }
            public int ToY { get; set; }
        }
    }
}
