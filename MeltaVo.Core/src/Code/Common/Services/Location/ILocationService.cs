using MeltaVo.Core.Code.Common.Services.Location.Model;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.Location
{
    /// <summary>
    /// Location lookups; both require location permission to be granted.
    /// </summary>
    public interface ILocationService
    {
        /// <summary>
        /// This method will read the address of where the user is at the moment determind by GPS location.
        /// </summary>
        Task<string> GetCityAsync();

        /// <summary>
        /// This method will get the users current location coordinates, using them to get a more acurate address.
        /// Permission check.
        /// </summary>
        Task<LocationServiceResult> GetAddressAsync();
    }
}
