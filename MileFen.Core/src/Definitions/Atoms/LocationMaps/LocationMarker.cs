/*
 * Data holder for a map marker: a coordinate pair plus address, title and subtitle text, all
 * settable with no validation.
 */
namespace MileFen.Core.Definitions.Atoms.LocationMaps
{
    public class LocationMarker
    {
        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public string Address { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }
    }
}
