namespace MileFen.Core.Resources
{
    /// <summary>
    /// Names of the image resources (drawables) of the design system.
    /// </summary>
    public static class Images
    {
        public static class Basic
        {
            public const string Warning = "basic_warning";
            public const string CloseCircle = "basic_close_circle";
            public const string Clock = "basic_clock";
            public const string Trash = "basic_trash";
            public const string Reload = "basic_reload";
        }
    }
}
