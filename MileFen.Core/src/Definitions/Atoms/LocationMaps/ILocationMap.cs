/*
 * Map view contract: an IView that names a marker image and holds a LocationMarker.
 */
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Atoms.LocationMaps
{
	public interface ILocationMap : IView
	{
		string MarkerImageName { get; set; }
		LocationMarker LocationMarker { get; set; }
	}
}
