using System;
using Android.Content.PM;
using Android.OS;
using MeltaVo.Core.Services.Impl;

namespace MeltaVo.Droid.Source.Services
{
    /// <summary>
    /// Class AndroidEnvironmentService.
    /// Implements the <see cref="AbstractEnvironmentService" />
    /// </summary>
    /// <seealso cref="AbstractEnvironmentService" />
    public class AndroidEnvironmentService : AbstractEnvironmentService
    {
        /// <summary>
        /// The application information
        /// </summary>
        private readonly ApplicationInfo _ai;

        /// <summary>
        /// Initializes a new instance of the <see cref="AndroidEnvironmentService"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public AndroidEnvironmentService(Android.Content.Context context)
        {
            // Requested with the MetaData flag, because ApplicationInfo.MetaData is not filled in
            // without it. It is read once, at construction.
            _ai = context.PackageManager.GetApplicationInfo(context.PackageName, PackageInfoFlags.MetaData);
        }

        /// <summary>
        /// Gets the custom property as string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>System.String.</returns>
        public override string GetCustomPropertyAsString(string key)
        {
            // Reads manifest meta-data. A missing key yields an empty string rather than null.
            return _ai.MetaData.GetString(key) ?? string.Empty;
        }

        /// <summary>
        /// Gets the name of the application package.
        /// </summary>
        /// <value>The name of the application package.</value>
        public override string ApplicationPackageName => _ai.PackageName;
    }
}
