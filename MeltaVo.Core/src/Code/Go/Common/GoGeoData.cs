/*
 * Geographic coordinate pair: latitude and longitude as doubles.
 */
namespace MeltaVo.Core.Code.Go.Common
{
    public class GoGeoData
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
