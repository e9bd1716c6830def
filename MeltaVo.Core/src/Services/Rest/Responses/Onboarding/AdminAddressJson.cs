/*
 * Holds an address as settable strings with a nested AdminCountryJson country; nothing has a
 * default, so unset values stay null.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminAddressJson
    {
        public string postalCode { get; set; }
        public string houseNumber { get; set; }
        public string houseNumberSuffix { get; set; }
        public string street { get; set; }
        public string city { get; set; }
        public AdminCountryJson country { get; set; }
    }
}
