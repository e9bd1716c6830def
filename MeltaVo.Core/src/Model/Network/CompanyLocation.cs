/*
 * Map point with a latitude, a longitude, an active flag and the companies at that position.
 */
using System.Collections.Generic;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Network
{
    public class CompanyLocation
    {
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public bool Active { get; set; }
		public List<Company> Companies { get; set; }
    }
}
