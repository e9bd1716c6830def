namespace MeltaVo.Core.Model.Analytics
{
    /// <summary>
    /// Values that replace parts of an analytics event, keyed like "override.label" or
    /// "override.category".
    /// </summary>
    public class AnalyticsOverrideDictionary : Dictionary<string, string>
    {
    }
}
