/*
 * Resolves latitude and longitude asynchronously into a ReverseGeolocatedAddress.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.ReverseGeolocating
{
    public interface IReverseGeolocatingService
    {
        Task<ReverseGeolocatedAddress> GetAddressForCoordinates(double latitude, double longitude);
    }
}
