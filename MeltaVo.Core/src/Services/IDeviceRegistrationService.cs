/*
 * Registers the device under a registration identifier and can reset that registration.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Services
{
    public interface IDeviceRegistrationService
    {
        Task RegisterDeviceAsync(string registrationIdentifier);

        Task ResetAsync();
    }
}
