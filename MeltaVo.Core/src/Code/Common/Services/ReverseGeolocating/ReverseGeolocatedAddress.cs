/*
 * Plain data holder for the parts of a postal address plus a latitude and longitude; it has no
 * logic, so nothing checks that the fields agree.
 */
namespace MeltaVo.Core.Code.Common.Services.ReverseGeolocating
{
    public class ReverseGeolocatedAddress
    {
        public string StreetHouseNumber { get; set; }

        public string City { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public string CountryAbbreviation { get; set; }

        public string Province { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
