using AndroidX.RecyclerView.Widget;
using MileFen.Droid.Source.Common.RgnRecyclerView.ItemAnimation.Animations;

namespace MileFen.Droid.Source.Common.RgnRecyclerView.ItemAnimation
{
    /// <summary>
    /// The item animator of the design system's lists, with the animation used for removed and
    /// for moved rows.
    /// </summary>
    public class RgnRecyclerViewItemAnimator : DefaultItemAnimator
    {
        public IItemAnimation RemoveAnimation { get; set; }
        public IItemAnimation MoveAnimation { get; set; }
        public IItemAnimation AddAnimation { get; set; }
    }
}
