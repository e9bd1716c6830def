/*
 * Looks up an address for a postal code and country code through the mobile API. It turns the JSON
 * address into an AddressData with city, postal code and street. It returns null when the request
 * does not succeed or the response has no address.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MeltaVo.Core.Model.Address;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Responses.General;

namespace MeltaVo.Core.Services.Impl
{
    public class AddressService : IAddressService
    {
        private const string SearchAddressResource = "general/address/search?";
        private const string PostalCodeParamName = "postalCode=";
        private const string CountryCodeParamName = "countryCode=";

        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        public async Task<AddressData> FindByPostalCodeAsync(string postalCode, string countryCode)
        {
            // Values are appended without URL escaping. For example, postal code 1234AB and
            // country NL give "general/address/search?postalCode=1234AB&countryCode=NL".
            var result = await MobileApiService.ExecuteGetAsync<SearchAddressResponse>(SearchAddressResource + PostalCodeParamName + postalCode + "&" + CountryCodeParamName + countryCode);

            if (result.Status == ServiceStatus.Success)
            {
                return Create(result.Data.address);
            }

            return null;
        }

        private AddressData Create(AddressDataJson json)
        {
            // A response that succeeds but has no address yields null, the same as a failed
            // request.
            if (json == null)
            {
                return null;
            }

            AddressData address = new AddressData()
            {
                City = json.city,
                PostalCode = json.postalCode,
                Street = json.street
            };

            return address;
        }
    }
}
