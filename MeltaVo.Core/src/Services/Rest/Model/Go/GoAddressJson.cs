/*
 * JSON shape of a postal address, every part, house number included, held as a string.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoAddressJson
    {
        public string countryCode { get; set; }

        public string postalCode { get; set; }

        public string houseNumber { get; set; }

        public string houseNumberSuffix { get; set; }

        public string street { get; set; }

        public string city { get; set; }
    }
}
