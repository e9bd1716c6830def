using System;
using System.Security.Cryptography;
using Android.Content;
using Android.Provider;
using AndroidX.Biometric;
using MeltaVo.Core.Model;
using MeltaVo.Core.Services;

namespace MeltaVo.Droid.Source.Services
{
    /// <summary>
    /// AndroidDeviceInfoService
    /// </summary>
    public class AndroidDeviceInfoService : IDeviceInfoService
    {
        /// <summary>
        /// The unique identifier key
        /// </summary>
        private const string UniqueIdKey = "DaldarenGroepUniqueID";

        /// <summary>
        /// The encryption key key
        /// </summary>
        private const string EncryptionKeyKey = "DaldarenGroepEncryptionKey";

        /// <summary>
        /// The shared preference name
        /// </summary>
        private const string SharedPreferenceName = "DaldarenDNA";

        /// <summary>
        /// The device characters
        /// </summary>
        private const string DeviceCharacters =
            "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz" + 
            "0123456789";

        /// <summary>
        /// 72 characters: the 62 letters and digits plus ten symbols.
        /// </summary>
        private const string EncryptionKeyCharacters =
            "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz" + 
            "0123456789!@#$%^&*()";

        /// <summary>
        /// The encryption key
        /// </summary>
        private string _encryptionKey;

        /// <summary>
        /// The device identifier
        /// </summary>
        private string _deviceId;

        /// <summary>
        /// The application version
        /// </summary>
        private string _appVersion;

        /// <summary>
        /// The version
        /// </summary>
        private AppVersion _version;

        /// <summary>
        /// The build number
        /// </summary>
        private string _buildNumber;

        /// <summary>
        /// Creates a unique id.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="chars">The chars.</param>
        /// <returns>System.String.</returns>
        private string CreateUniqueId(int length, char[] chars)
        {
            // Builds a string of the given length from chars. A length of zero gives an empty
            // string.
            var uniqueId = string.Empty;

            for (var i = 0; i < length; i++)
            {
                byte[] uintBuffer = new byte[sizeof(uint)];
                rand.GetBytes(uintBuffer);

                // Four fresh random bytes become an unsigned number, taken modulo the alphabet
                // size. With the 62-character device alphabet, 125 maps to index 1, 'B'.
                uint num = BitConverter.ToUInt32(uintBuffer, 0);
                uniqueId += chars[num % (uint)chars.Length].ToString();
            }

            return uniqueId;
        }

        /// <summary>
        /// Gets the encryption key.
        /// </summary>
        /// <value>The encryption key.</value>
        string IDeviceInfoService.EncryptionKey
        {
            get
            {
                // Order: memory cache, then the stored value, then a new key that is saved before
                // it is returned.
                if (!string.IsNullOrEmpty(_encryptionKey))
                {
                    return _encryptionKey;
                }

                var preferences = global::Android.App.Application.Context.GetSharedPreferences(SharedPreferenceName, FileCreationMode.Private);
                _encryptionKey = preferences.GetString(EncryptionKeyKey, null);

                if (!string.IsNullOrEmpty(_encryptionKey))
                {
                    return _encryptionKey;
                }

                // 32 characters from the 72-character set.
                _encryptionKey = CreateUniqueId(32, EncryptionKeyCharacters.ToCharArray());

                var prefEditor = preferences.Edit();
                prefEditor.PutString(EncryptionKeyKey, _encryptionKey);
                // Commit writes synchronously, so the key is stored before the first caller uses
                // it.
                prefEditor.Commit();

                return _encryptionKey;
            }
        }

        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        string IDeviceInfoService.DeviceId
        {
            get
            {
                if (!string.IsNullOrEmpty(_deviceId))
                {
                    return _deviceId;
                }

                try
                {
                    // The platform Android ID is preferred. An exception or an empty value falls
                    // back to a stored or newly generated id.
                    _deviceId = Settings.Secure.GetString(global::Android.App.Application.Context.ContentResolver,
                        Settings.Secure.AndroidId);
                }
                catch
                {
                    _deviceId = null;
                }

                if (!string.IsNullOrEmpty(_deviceId))
                {
                    return _deviceId;
                }

                var preferences = global::Android.App.Application.Context.GetSharedPreferences(SharedPreferenceName, FileCreationMode.Private);
                _deviceId = preferences.GetString(UniqueIdKey, null);

                if (!string.IsNullOrEmpty(_deviceId))
                {
                    return _deviceId;
                }

                // 32 letters and digits. This is stored under its own key in the same preferences
                // file as the encryption key.
                _deviceId = CreateUniqueId(32, DeviceCharacters.ToCharArray());

                var prefEditor = preferences.Edit();
                prefEditor.PutString(UniqueIdKey, _deviceId);
                prefEditor.Commit();

                return _deviceId;
            }
        }

        /// <summary>
        /// Gets the phone model.
        /// </summary>
        /// <value>The phone model.</value>
        string IDeviceInfoService.PhoneModel => global::Android.OS.Build.Model;

        /// <summary>
        /// Gets the phone device.
        /// </summary>
        /// <value>The phone device.</value>
        string IDeviceInfoService.PhoneDevice => global::Android.OS.Build.Device;

        /// <summary>
        /// Gets the os version.
        /// </summary>
        /// <value>The os version.</value>
        string IDeviceInfoService.OsVersion => $"Android {(global::Android.OS.Build.VERSION.Release)}";

        /// <summary>
        /// Gets the platform.
        /// </summary>
        /// <value>The platform.</value>
        string IDeviceInfoService.Platform => "Android";

        /// <summary>
        /// Gets the application version.
        /// </summary>
        /// <value>The application version.</value>
        string IDeviceInfoService.AppVersion
        {
            get
            {
                // Cached after the first lookup. An empty version name is looked up again on the
                // next read.
                if (string.IsNullOrEmpty(_appVersion))
                {
                    _appVersion = global::Android.App.Application.Context.PackageManager.GetPackageInfo(
                        global::Android.App.Application.Context.PackageName, (Android.Content.PM.PackageInfoFlags)0).VersionName;
                }

                return _appVersion;
            }
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        AppVersion IDeviceInfoService.Version
        {
            get
            {
                if (_version != null)
                {
                    return _version;
                }

                var appVersion = global::Android.App.Application.Context.PackageManager.GetPackageInfo(
                    global::Android.App.Application.Context.PackageName, (Android.Content.PM.PackageInfoFlags)0).VersionName;
                
                // The parsed version is kept for the lifetime of this instance.
                _version = AppVersion.FromVersionString(appVersion);
                
                return _version;
            }
        }

        /// <summary>
        /// Gets the build number.
        /// </summary>
        /// <value>The build number.</value>
        string IDeviceInfoService.BuildNumber
        {
            get
            {
                if (string.IsNullOrEmpty(_buildNumber))
                {
                    // VersionCode as text, cached the same way as AppVersion.
                    _buildNumber = global::Android.App.Application.Context.PackageManager.GetPackageInfo(
                        global::Android.App.Application.Context.PackageName, (Android.Content.PM.PackageInfoFlags)0).VersionCode.ToString();
                }

                return _buildNumber;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance does support fingerprint.
        /// </summary>
        /// <value><c>true</c> if this instance does support fingerprint; otherwise, <c>false</c>.</value>
        bool IDeviceInfoService.DoesSupportFingerprint
        {
            get
            {
                var manager = BiometricManager.From(Android.App.Application.Context);

                if (manager == null)
                {
                    // No biometric manager means no support.
                    return false;
                }

                // True only when CanAuthenticate reports success. Missing hardware, nothing
                // enrolled or any other result counts as unsupported.
                return manager.CanAuthenticate() == BiometricManager.BiometricSuccess;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance does support face recognition.
        /// </summary>
        /// <value><c>true</c> if this instance does support face recognition; otherwise, <c>false</c>.</value>
        bool IDeviceInfoService.DoesSupportFaceRecognition => false;

        /// <summary>
        /// Gets the android sdk version.
        /// </summary>
        /// <value>The android sdk version.</value>
        int IDeviceInfoService.AndroidSdkVersion
        {
            get
            {
                try
                {
                    return (int)Android.OS.Build.VERSION.SdkInt;
                }
                catch
                {
                    // -1 marks an SDK level that could not be read.
                    return -1;
                }
            }
        }

        /// <summary>
        /// The platform on which the app is running
        /// </summary>
        /// <value>The platform.</value>
        RuntimePlatform IDeviceInfoService.RuntimePlatform => RuntimePlatform.Android;

        /// <summary>
        /// The rand
        /// </summary>
        private readonly RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider();
    }
}
