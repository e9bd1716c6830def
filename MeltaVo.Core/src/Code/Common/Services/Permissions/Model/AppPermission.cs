namespace MeltaVo.Core.Code.Common.Services.Permissions.Model
{
    /// <summary>
    /// In general, we only need these few permissions, but we could expand the list, once needed.
    /// </summary>
    public enum AppPermission
    {
        /// <summary>
        /// Permissions the app can request.
        /// </summary>
        LocationWhenInUse,
        LocationAlways,
        Camera,
        CalendarRead,
        CalendarWrite,
        Location,
        Storage,
        StorageWrite,
        Calendar,
    }
}
