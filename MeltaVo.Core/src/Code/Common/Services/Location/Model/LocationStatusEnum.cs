namespace MeltaVo.Core.Code.Common.Services.Location.Model
{
    /// <summary>
    /// The result status of the location service
    /// - Error/Success/Aborted: Permission granted, so should also work on Android
    /// - Denied/Disabled: Permission not granted
    /// - Aborted: Permission granted, but operation was aborted by user
    /// </summary>
    public enum LocationStatusEnum
    {
        /// <summary>
        /// Error, Success and Aborted mean permission was granted; Denied and Disabled mean it was
        /// not.
        /// </summary>
        Error = 0,
        Denied = 1,
        Disabled = 2,
        Success = 3,
        Aborted = 4
    }
}
