/*
 * Latitude and longitude pair stored as doubles.
 */
namespace MeltaVo.Core.Model.Vacancies
{
    public class GeoLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
