namespace MeltaVo.Core.Code.Common.Services.AppSettings
{
    /// <summary>
    /// Persisted app state flags about the user's login status and which permission prompts were
    /// already shown.
    /// </summary>
    public interface IAppSettingService
    {
        /// <summary>
        /// Does the user have a user profile?
        /// True if the user had either registered before, or logged in and
        /// connected data to an existing user profile.
        /// </summary>
        bool HasRegisteredUser { get; set; }

        /// <summary>
        /// The last date the user verified the login credentials and decrypted
        /// the database passphrase using it.
        /// </summary>
        long LastVerifiedTime { get; set; }

        /// <summary>
        /// Is the user currently logged out?
        /// </summary>
        bool IsLoggedOut { get; set; }

        /// <summary>
        /// Is the user logged in anonymously?
        /// </summary>
        bool IsLoggedInAnonymous { get; set; }

        /// <summary>
        /// These flags remember that a permission prompt was already shown, so the app can avoid
        /// asking again.
        /// </summary>
        bool HasLocationPermissionBeenRequested { get; set; }
        bool HasCalendarPermissionBeenRequested { get; set; }
        bool HasCameraPermissionBeenRequested { get; set; }
    }
}
