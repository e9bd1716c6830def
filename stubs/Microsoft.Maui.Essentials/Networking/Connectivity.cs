// Stands in for Microsoft.Maui.Networking.Connectivity (Microsoft.Maui.Essentials): Internet by default;
// a test changes NetworkAccess through SetNetworkAccess, which raises ConnectivityChanged.
using System;
using System.Collections.Generic;

namespace Microsoft.Maui.Networking
{
    /// <summary>
    /// NetworkAccess starts as Internet, and ConnectionProfiles gives one Ethernet entry for every
    /// access value except None, which gives an empty list, unlike the device's real connections;
    /// setting the current access again raises no event.
    /// </summary>
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        private static NetworkAccess _access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => _access;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            _access == NetworkAccess.None ? Array.Empty<ConnectionProfile>() : new[] { ConnectionProfile.Ethernet };

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>Changes the reported access (as the device would on losing/regaining a network) and raises ConnectivityChanged.</summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (_access == access) return;
            _access = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
        }
    }
}
