namespace MeltaVo.Droid.Source.Widgets.SpecialLoadingWidget
{
    /// <summary>
    /// Loader animation of the SpecialLoaderWidgetView, in the order of its layouts
    /// (SpecialLoadingStyle1, 2, 3, Yacht); read as an int from its styled attributes.
    /// </summary>
    public enum SpecialLoadingStyle
    {
        Daldaren,
        Mitero,
        GarlaTo,
        Yacht
    }
}
