/*
 * Exposes the app's manifest metadata to shared code. The constructor reads ApplicationInfo with
 * metadata once, and each lookup returns the stored string or an empty string when none is found.
 */
using Android.Content;
using Android.Content.PM;
using MeltaVo.Core.Code.Common.Services.Environment;

namespace MeltaVo.Droid.Code.Common.Services.Environment
{
    public class AndroidEnvironmentService : AbstractEnvironmentService
    {
        private readonly ApplicationInfo _ai;

        public AndroidEnvironmentService(Context context)
        {
            _ai = context.PackageManager.GetApplicationInfo(context.PackageName, PackageInfoFlags.MetaData);
        }

        public override string GetCustomPropertyAsString(string key)
        {
            return _ai.MetaData.GetString(key) ?? string.Empty;
        }

        public override string ApplicationPackageName => _ai.PackageName;
    }
}
