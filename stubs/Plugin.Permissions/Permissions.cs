// Stands in for Plugin.Permissions (Plugin.Permissions.Abstractions): the permission and status enums the app maps
// from (the app asks for permissions through the Microsoft.Maui.ApplicationModel.Permissions stand-in, which grants all).

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Calendar,
        Camera,
        Contacts,
        Location,
        Microphone,
        Phone,
        Photos,
        Reminders,
        Sensors,
        Sms,
        Storage,
        Speech,
        LocationAlways,
        LocationWhenInUse,
        MediaLibrary
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}
