/*
 * Holds a postal code, city and street as plain strings.
 */
namespace MeltaVo.Core.Model.Address
{
    public class AddressData
    {
        public string PostalCode { get; set; }
        
        public string City { get; set; }
        
        public string Street {get;set;}
    }
}
