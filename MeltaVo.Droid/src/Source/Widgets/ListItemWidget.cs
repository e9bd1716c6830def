namespace MeltaVo.Droid.Source.Widgets
{
    /// <summary>
    /// Definitions of the ListItemWidgetView.
    /// </summary>
    public static class ListItemWidget
    {
        /// <summary>
        /// What the row shows at its right side; read as an int from the "type" attribute.
        /// </summary>
        public enum ListItemType
        {
            Normal,
            Icon,
            CheckBox,
            CheckMark,
            WithSwitch,
            AlwaysVisibleCheckMark
        }
    }
}
