/*
 * Read-only device and app details for core code: identifiers, model, OS and app version,
 * platform, biometric support and Android SDK level.
 */
using MeltaVo.Core.Model;

namespace MeltaVo.Core.Code.Common.Services.DeviceInfo
{
    /// <summary>
    /// Android is zero, the default value of RuntimePlatform.
    /// </summary>
    public enum RuntimePlatform { Android, iOS }

    public interface IDeviceInfoService
    {
        string EncryptionKey { get; }
        string DeviceId { get; }
        string PhoneModel { get; }
        string PhoneDevice { get; }
        string OsVersion { get; }
        RuntimePlatform RuntimePlatform { get; }
        string Platform { get; }
        string AppVersion { get; }
        AppVersion Version { get; }
        string BuildNumber { get; }
        bool DoesSupportFingerprint { get; }
        bool DoesSupportFaceRecognition { get; }
        int AndroidSdkVersion { get; }
    }
}
