namespace MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget
{
    /// <summary>
    /// Direction of a scroll reported to the auto sizing header.
    /// </summary>
    public enum ScrollDirection
    {
        None,
        Up,
        Down,
        Left,
        Right
    }
}
