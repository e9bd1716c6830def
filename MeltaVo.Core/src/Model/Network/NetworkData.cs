/*
 * Whether the user is signed in, plus the company locations to show.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Network
{
    public class NetworkData
    {
        public bool IsSignedIn { get; set; }
        public List<CompanyLocation> Locations { get; set; }
    }
}
