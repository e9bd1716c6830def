/*
 * Translates between the permissions plugin's Permission and PermissionStatus enums and the app's
 * own AppPermission and AppPermissionStatus enums, returning null wherever a value has no
 * counterpart. The two permission methods are inverses for Location, Storage, Camera and Calendar,
 * so a round trip through both keeps those four values unchanged.
 */
using Plugin.Permissions.Abstractions;
using MeltaVo.Core.Code.Common.Services.Permissions.Model;

namespace MeltaVo.Core.Code.Common.Services.Permissions
{
    public static class AppPermissionMapper
    {
        /// <summary>
        /// Maps only the four listed plugin permissions; every other Permission value falls out of
        /// the switch and gets null.
        /// </summary>
        public static AppPermission? GetAppPermissionForPermission(Permission permission)
        {
            switch (permission)
            {
                case Permission.Location:
                    return AppPermission.Location;
                case Permission.Storage:
                    return AppPermission.Storage;
                case Permission.Camera:
                    return AppPermission.Camera;
                case Permission.Calendar:
                    return AppPermission.Calendar;
            }

            return null;
        }

        /// <summary>
        /// Reverse of GetAppPermissionForPermission; the default branch gives null for any
        /// AppPermission outside the four shown.
        /// </summary>
        public static Permission? GetPermissionForAppPermission(AppPermission appPermission)
        {
            switch (appPermission)
            {
                case AppPermission.Location:
                    return Permission.Location;
                case AppPermission.Storage:
                    return Permission.Storage;
                case AppPermission.Camera:
                    return Permission.Camera;
                case AppPermission.Calendar:
                    return Permission.Calendar;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Copies each listed plugin status onto the app status of the same name; any other value
        /// yields null, so callers must handle the nullable result.
        /// </summary>
        public static AppPermissionStatus? GetAppPermissionStatusFromPermissionStatus(PermissionStatus status)
        {
            switch (status)
            {
                case PermissionStatus.Granted:
                    return AppPermissionStatus.Granted;
                case PermissionStatus.Denied:
                    return AppPermissionStatus.Denied;
                case PermissionStatus.Disabled:
                    return AppPermissionStatus.Disabled;
                case PermissionStatus.Restricted:
                    return AppPermissionStatus.Restricted;
                case PermissionStatus.Unknown:
                    return AppPermissionStatus.Unknown;
            }

            return null;
        }
    }
}
