/*
 * Default wheel view settings: dividers use alpha 70 whether active or dimmed, dimmed items use
 * alpha 50, and four items are visible.
 */
namespace MeltaVo.Droid.Source.Controls.PickerWheel
{
    public static class WheelViewDefaults
    {
        public const int VisibleItemCount = 4;
        public const bool IsCyclic = false;
        public const bool IsAllVisible = false;
        public const int ItemAlphaWhenDimmed = 50;
        public const int DividerAlphaWhenActive = 70;
        public const int DividerAlphaWhenDimmed = 70;
        public const int ItemOffsetPercentage = 10;
        public const int ItemPadding = 10;
        public const int DividerSize = 2;
    }
}
