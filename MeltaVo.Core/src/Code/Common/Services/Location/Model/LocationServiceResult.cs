/*
 * Pairs a location lookup status with the resulting address.
 */
namespace MeltaVo.Core.Code.Common.Services.Location.Model
{
    public class LocationServiceResult
    {
        public LocationStatusEnum Status { get; set; }

        public Address Address { get; set; }
    }
}
