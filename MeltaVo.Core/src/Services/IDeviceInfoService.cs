/*
 * Read-only facts about the device and app build: identifiers and an encryption key, model, OS
 * version and platform, version strings beside a structured AppVersion, biometric support, and the
 * Android SDK level.
 */
using System;
using MeltaVo.Core.Model;

namespace MeltaVo.Core.Services
{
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
