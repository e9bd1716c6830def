// Stands in for Microsoft.Maui.Devices.Sensors.Geolocation (Microsoft.Maui.Essentials): no GPS here; there is no
// fix unless a test gives one in CurrentLocation.
using System;
using System.Threading.Tasks;

namespace Microsoft.Maui.Devices.Sensors
{
    public enum GeolocationAccuracy { Default = 0, Lowest = 1, Low = 2, Medium = 3, High = 4, Best = 5 }

    public class Location
    {
        public Location() { Timestamp = DateTimeOffset.UtcNow; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }

        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}";
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }

        public TimeSpan Timeout { get; set; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The position the device reports; null: no fix.</summary>
        public static Location CurrentLocation { get; set; }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(CurrentLocation);

        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(CurrentLocation);
    }
}
