// Stands in for Google Play services' security provider installer (Android.Gms.Security.ProviderInstaller): this
// machine's TLS stack is current, so the provider counts as installed and the listener is told so on the main looper.
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Security
{
    public class ProviderInstaller : Java.Lang.Object
    {
        public interface IProviderInstallListener : IJavaObject
        {
            void OnProviderInstalled();

            void OnProviderInstallFailed(int errorCode, Intent recoveryIntent);
        }

        public static void InstallIfNeededAsync(Context context, IProviderInstallListener listener)
        {
            // As on a device, the listener hears back on the main thread.
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(listener.OnProviderInstalled);
        }
    }
}
