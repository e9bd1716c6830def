/*
 * Looks up address data from a postal code within a given country code.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Model.Address;

namespace MeltaVo.Core.Services
{
    public interface IAddressService
    {
        Task<AddressData> FindByPostalCodeAsync(string postalCode, string countryCode);
    }
}
