/*
 * A postal address split into street, postal code, city and country strings.
 */
namespace MeltaVo.Core.Services.Rest.Responses.General
{
    public class AddressDataJson
    {
        public string street { get; set; }
        public string postalCode { get; set; }
        public string city { get; set; }
        public string country { get; set; }
    }
}
