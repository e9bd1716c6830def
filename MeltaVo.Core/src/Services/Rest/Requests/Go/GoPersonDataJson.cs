/*
 * Serializable shapes for a person's details and a postal address. The property names are
 * camelCase, so they serialize as JSON keys exactly as written. Every field, including
 * dateOfBirth, is a plain string, and the code fixes no format for any of them.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoPersonDataJson
    {
        public string firstName { get; set; }
        public string initials { get; set; }
        public string insertion { get; set; }
        public string surname { get; set; }
        public string gender { get; set; }
        public string dateOfBirth { get; set; }
        public string phone { get; set; }
    }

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
