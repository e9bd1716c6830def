using Android.Views;

namespace MileFen.Droid.Source.Common.RgnRecyclerView.ItemAnimation.Animations
{
    /// <summary>
    /// How a row animates: the state it starts from and the end state it is put in.
    /// </summary>
    public interface IItemAnimation
    {
        long Duration { get; }
        void Prepare(View view);
        void Apply(View view);
    }

    /// <summary>
    /// A removed row shrinks towards the top left and slides away.
    /// </summary>
    public class ScaleSlideTopLeftRemoveAnimation : IItemAnimation
    {
        public long Duration => 250;

        public void Prepare(View view)
        {
            view.PivotX = 0;
            view.PivotY = 0;
        }

        public void Apply(View view)
        {
            view.ScaleX = 0;
            view.ScaleY = 0;
            view.Alpha = 0;
        }
    }

    /// <summary>
    /// A moved row slides from its old place to its new one.
    /// </summary>
    public class TranslateXYMoveAnimation : IItemAnimation
    {
        public long Duration => 250;

        public void Prepare(View view)
        {
        }

        public void Apply(View view)
        {
            view.TranslationX = 0;
            view.TranslationY = 0;
        }
    }
}
