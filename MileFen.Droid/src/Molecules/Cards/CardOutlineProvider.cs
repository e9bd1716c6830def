/*
 * Gives a view a rounded-rectangle outline, which Android uses for shadows and clipping. The
 * rectangle and corner radius come from the last UpdateSize call.
 */
using Android.Graphics;
using Android.Views;

namespace MileFen.Droid.Source.Molecules.Cards
{
    public class CardOutlineProvider : ViewOutlineProvider
    {
        float _cornerRadius;
        Rect _shadowRect;

        public void UpdateSize(Rect size, float cornerRadius)
        {
            _cornerRadius = cornerRadius;
            // Copies the coordinates, so later changes to the caller's Rect do not move the
            // outline.
            _shadowRect = new Rect(size.Left, size.Top, size.Right, size.Bottom);
        }

        public override void GetOutline(View view, Outline outline)
        {
            // Before the first UpdateSize, the outline is left as passed in.
            if (_shadowRect != null)
                outline.SetRoundRect(_shadowRect, _cornerRadius);
        }
    }
}
