// Stands in for Microsoft.Maui.ApplicationModel.Permissions (Microsoft.Maui.Essentials): every permission is granted.
using System.Threading.Tasks;

namespace Microsoft.Maui.ApplicationModel
{
    public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4, Limited = 5 }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();

        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().ShouldShowRationale();

        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual bool ShouldShowRationale() => false;

            public virtual void EnsureDeclared() { }
        }

        public class Battery : BasePermission { }
        public class CalendarRead : BasePermission { }
        public class CalendarWrite : BasePermission { }
        public class Camera : BasePermission { }
        public class ContactsRead : BasePermission { }
        public class ContactsWrite : BasePermission { }
        public class Flashlight : BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public class LocationAlways : BasePermission { }
        public class Media : BasePermission { }
        public class Microphone : BasePermission { }
        public class NetworkState : BasePermission { }
        public class Phone : BasePermission { }
        public class Photos : BasePermission { }
        public class PostNotifications : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }
        public class Vibrate : BasePermission { }
    }
}
