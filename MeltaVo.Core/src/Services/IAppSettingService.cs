/*
 * Read-write flags about the user and the app: registration, logout and anonymous login, the last
 * verification time held as a long, and whether each of four permissions has been requested.
 */
namespace MeltaVo.Core.Services
{
    public interface IAppSettingService
    {
        bool HasRegisteredUser { get; set; }
        long LastVerifiedTime { get; set; }
        bool IsLoggedOut { get; set; }
        bool IsLoggedInAnonymous { get; set; }
        bool HasLocationPermissionBeenRequested { get; set; }
        bool HasCalendarPermissionBeenRequested { get; set; }
        bool HasStoragePermissionBeenRequested { get; set; }
        bool HasCameraPermissionBeenRequested { get; set; }
    }
}
