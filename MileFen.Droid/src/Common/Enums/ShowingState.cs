namespace MileFen.Droid.Source.Common.Enums
{
    /// <summary>
    /// Where an overlay (bottom sheet, toast, dialog) is in its show/hide cycle.
    /// </summary>
    public enum ShowingState
    {
        Hidden,
        Showing,
        Shown,
        Hiding
    }
}
