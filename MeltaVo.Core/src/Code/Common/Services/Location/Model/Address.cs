/*
 * Address model filled from a reverse-geocoding result, holding street and house number, city, zip
 * code, country, its abbreviation, province, and coordinates.
 */
namespace MeltaVo.Core.Code.Common.Services.Location.Model
{
    public class Address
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
