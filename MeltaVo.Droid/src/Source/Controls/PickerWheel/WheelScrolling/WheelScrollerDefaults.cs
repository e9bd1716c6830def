/*
 * Default wheel scroller settings: a scrolling duration of 400 and a minimal scroll delta of 1.
 */
namespace MeltaVo.Droid.Source.Controls.PickerWheel.WheelScrolling
{
    public static class WheelScrollerDefaults
    {
        public const int ScrollingDuration = 400;
        public const int MinimalDeltaForScrolling = 1;
    }
}
