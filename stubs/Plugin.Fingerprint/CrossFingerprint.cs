// Stands in for Plugin.Fingerprint (CrossFingerprint, Plugin.Fingerprint.Abstractions): there is no sensor here.
// Not available, unless a test sets DeviceFingerprint.Available (and, if it likes, the answer the sensor gives).
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAuthenticationResultStatus
    {
        Unknown,
        Succeeded,
        FallbackRequested,
        Failed,
        Canceled,
        TooManyAttempts,
        UnknownError,
        NotAvailable,
        Denied
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

        public FingerprintAuthenticationResultStatus Status { get; set; }
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string reason) : this(string.Empty, reason) { }

        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
        public string CancelTitle { get; set; }
        public string FallbackTitle { get; set; }
    }

    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}

namespace Plugin.Fingerprint
{
    /// <summary>The device's fingerprint sensor as a test drives it.</summary>
    public class DeviceFingerprint : IFingerprint
    {
        /// <summary>Whether the device has a usable sensor with an enrolled finger. Default: no.</summary>
        public bool Available { get; set; }

        /// <summary>What the next scan answers when available (default: the finger matches).</summary>
        public FingerprintAuthenticationResultStatus Answer { get; set; } = FingerprintAuthenticationResultStatus.Succeeded;

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(Available);

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            var status = !Available ? FingerprintAuthenticationResultStatus.NotAvailable
                : cancellationToken.IsCancellationRequested ? FingerprintAuthenticationResultStatus.Canceled
                : Answer;
            return Task.FromResult(new FingerprintAuthenticationResult { Status = status });
        }
    }

    public static class CrossFingerprint
    {
        public static DeviceFingerprint Device { get; } = new DeviceFingerprint();

        private static IFingerprint _current;

        /// <summary>The sensor; Device unless a test puts its own in.</summary>
        public static IFingerprint Current
        {
            get => _current ?? Device;
            set => _current = value;
        }

        /// <summary>On Android the plugin needs the current activity to show its dialog; kept, not used here.</summary>
        public static Func<object> CurrentActivityResolver { get; private set; }

        public static void SetCurrentActivityResolver(Func<object> resolver)
        {
            CurrentActivityResolver = resolver;
        }
    }
}
