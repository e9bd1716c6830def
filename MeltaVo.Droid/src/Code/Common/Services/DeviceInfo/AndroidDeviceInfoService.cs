/*
 * Supplies device and app details to shared code on Android. Two identifiers are created lazily
 * and cached. The encryption key is read from private shared preferences, or on first use
 * generated as 32 random characters and stored. The device id prefers the system Android ID and
 * falls back to the same read-then-generate path under its own preference entry. Each identifier
 * has its own lock, so concurrent first reads on one instance settle on one value. Version strings
 * are read from the package info once and kept in fields, while the model, OS and biometric
 * answers are read on every call.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Biometric;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Model;
using RuntimePlatform = MeltaVo.Core.Code.Common.Services.DeviceInfo.RuntimePlatform;

namespace MeltaVo.Droid.Code.Common.Services.DeviceInfo
{
    public class AndroidDeviceInfoService: IDeviceInfoService
    {
        private const string UniqueIdKey = "DaldarenGroepUniqueID";
        private const string EncryptionKeyKey = "DaldarenGroepEncryptionKey";
        private const string SharedPreferenceName = "DaldarenDNA";

        /// <summary>
        /// Cryptographic random source used for every generated character.
        /// </summary>
        private readonly System.Security.Cryptography.RNGCryptoServiceProvider rand = new System.Security.Cryptography.RNGCryptoServiceProvider();
        private const string DeviceCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        private const string EncryptionKeyCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!@#$%^&*()";

        /// <summary>
        /// Cache fields: a null or empty value means not loaded yet, so the lookup is repeated
        /// until a non-empty value is obtained.
        /// </summary>
        private string _encryptionKey;
        private string _deviceId;
        private string _appVersion;
        private AppVersion _version;
        private string _buildNumber;

        /// <summary>
        /// Builds length characters, drawing four random bytes per character, reading them as an
        /// unsigned 32-bit integer and taking it modulo the alphabet size. For example, with the
        /// 62-character device alphabet a value of 125 picks index 1, which is 'B'. A length of 0
        /// returns an empty string.
        /// </summary>
        private string CreateUniqueId(int length, char[] chars)
        {
            var result = string.Empty;
            for (var i = 0; i < length; i++)
            {
                byte[] uint32Buffer = new byte[4];
                rand.GetBytes(uint32Buffer);
                UInt32 randomResult = BitConverter.ToUInt32(uint32Buffer, 0);

                result += chars[randomResult % chars.Length];
            }

            return result;
        }

        private readonly object _deviceIdLock = new object();
        private readonly object _encryptionKeyLock = new object();
        string IDeviceInfoService.EncryptionKey
        {
            get
            {
                lock (_encryptionKeyLock)
                {
                    // Once set, the key is returned without touching storage for the rest of this
                    // object's life.
                    if (!string.IsNullOrEmpty(_encryptionKey))
                    {
                        return  _encryptionKey;
                    }

                    var prefs = Application.Context.GetSharedPreferences(SharedPreferenceName, FileCreationMode.Private);
                    _encryptionKey = prefs.GetString(EncryptionKeyKey, null);
                    if (!string.IsNullOrEmpty(_encryptionKey))
                    {
                        return _encryptionKey; 
                    }
   
                    // Only reached when nothing is stored yet; the key alphabet has 72 symbols,
                    // the 62 letters and digits plus ten punctuation marks.
                    _encryptionKey = CreateUniqueId(32, EncryptionKeyCharacters.ToCharArray());
          
                    var editor = prefs.Edit();
                    editor.PutString(EncryptionKeyKey, _encryptionKey);
                    // Commit writes synchronously, so the key is persisted before it is returned
                    // and later instances read the same value.
                    editor.Commit();
                    
                    return _encryptionKey;
                }
            }
        }

        string IDeviceInfoService.DeviceId
        {
            get
            {
                lock (_deviceIdLock)
                {
                    if (!string.IsNullOrEmpty(_deviceId))
                    {
                        return _deviceId;
                    }

                    // A failing Android ID lookup is treated as absent, so the preference fallback
                    // below still runs.
                    try
                    {
                        _deviceId = Android.Provider.Settings.Secure.GetString(Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                    }
                    catch
                    {
                        _deviceId = null;
                    }

                    // A system-provided id is returned as-is and is never written to preferences.
                    if (!string.IsNullOrEmpty(_deviceId))
                    {
                        return _deviceId;
                    }

                    // Same preference file as the encryption key, but a separate entry, so the two
                    // values never overwrite each other.
                    var prefs = Application.Context.GetSharedPreferences(SharedPreferenceName, FileCreationMode.Private);
                    _deviceId = prefs.GetString(UniqueIdKey, null);
                    if (!string.IsNullOrEmpty(_deviceId))
                    {
                        return _deviceId;
                    }

                    _deviceId = CreateUniqueId(32, DeviceCharacters.ToCharArray());

                    var editor = prefs.Edit();
                    editor.PutString(UniqueIdKey, _deviceId);
                    editor.Commit();

                    return _deviceId;
                }
            }
        }

        string IDeviceInfoService.PhoneModel => Build.Model;

        string IDeviceInfoService.PhoneDevice => Build.Device;

        string IDeviceInfoService.OsVersion => "Android " + Build.VERSION.Release;

        string IDeviceInfoService.Platform => "Android";

        /// <summary>
        /// Raw version name, read once from the package info and cached.
        /// </summary>
        string IDeviceInfoService.AppVersion
        {
            get
            {
                if (string.IsNullOrEmpty(_appVersion))
                {
                    _appVersion = Application.Context.PackageManager
                        .GetPackageInfo(Application.Context.PackageName, 0)
                        .VersionName;
                }
                return _appVersion;
            }
        }

        /// <summary>
        /// Same version name as AppVersion, but parsed into an AppVersion object; if parsing yields
        /// null, the package info is read again on the next access.
        /// </summary>
        AppVersion IDeviceInfoService.Version
        {
            get
            {
                if (_version is null)
                {
                    var appVersion = Application.Context.PackageManager
                        .GetPackageInfo(Application.Context.PackageName, 0)
                        .VersionName;
                    _version = AppVersion.FromVersionString(appVersion);
                }
                return _version;
            }
        }

        /// <summary>
        /// The numeric VersionCode is cached as a string after the first read.
        /// </summary>
        string IDeviceInfoService.BuildNumber
        {
            get
            {
                if (string.IsNullOrEmpty(_buildNumber))
                {
                    _buildNumber = Application.Context.PackageManager
                        .GetPackageInfo(Application.Context.PackageName, 0)
                        .VersionCode.ToString();
                }
                return _buildNumber;
            }
        }

        /// <summary>
        /// Not cached: each read asks BiometricManager again and is true only when it reports that
        /// biometric authentication can succeed now.
        /// </summary>
        bool IDeviceInfoService.DoesSupportFingerprint
        {
            get
            {
                var manager = BiometricManager.From(Application.Context);
                if (manager is null)
                    return false;

                return manager.CanAuthenticate() == BiometricManager.BiometricSuccess;                
            }
        }
        
        /// <summary>
        /// Always false on Android, whatever the hardware.
        /// </summary>
        bool IDeviceInfoService.DoesSupportFaceRecognition => false;

        int IDeviceInfoService.AndroidSdkVersion
        {
            get
            {
                try
                {
                    // Any failure while reading the SDK level gives -1 instead of an exception.
                    return (int)Build.VERSION.SdkInt;
                }
                catch
                {
                    return -1;
                }
            }
        }

        RuntimePlatform IDeviceInfoService.RuntimePlatform => RuntimePlatform.Android;
    }
}
