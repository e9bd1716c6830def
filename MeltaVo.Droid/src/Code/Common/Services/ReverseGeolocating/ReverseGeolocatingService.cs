/*
 * Turns a latitude/longitude pair into a postal address with the Android Geocoder in the device's
 * default locale. It asks for at most one match and maps that match's fields onto
 * ReverseGeolocatedAddress. A null result, an empty list or any exception yields null, so callers
 * only need a null check.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Locations;
using MeltaVo.Core.Code.Common.Services.ReverseGeolocating;
using Java.Util;

namespace MeltaVo.Droid.Code.Common.Services.ReverseGeolocating
{
    public class ReverseGeolocatingService : IReverseGeolocatingService
    {
        public async Task<ReverseGeolocatedAddress> GetAddressForCoordinates(double latitude, double longitude)
        {
            try
            {
                var geocoder = new Geocoder(global::Android.App.Application.Context, Locale.Default);
                var addresses = await geocoder.GetFromLocationAsync(latitude, longitude, 1);

                if (addresses == null || addresses.Count == 0)
                {
                    return null;
                }

                // Only the first match is used, since at most one was requested.
                var foundLocation = addresses[0];

                // StreetHouseNumber joins street and feature name with a space, and a null part
                // becomes empty, e.g. "Main St" and null give "Main St ". Latitude and Longitude
                // echo the inputs, not the match.
                return new ReverseGeolocatedAddress()
                {
                    CountryAbbreviation = foundLocation.CountryCode,
                    Country = foundLocation.CountryName,
                    ZipCode = foundLocation.PostalCode,
                    StreetHouseNumber = foundLocation.Thoroughfare + " " + foundLocation.FeatureName,
                    City = foundLocation.Locality,
                    Province = foundLocation.AdminArea,
                    Latitude = latitude,
                    Longitude = longitude
                };
            }
            catch
            {
                return null;
            }
        }
    }
}
