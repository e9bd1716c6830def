/*
 * Pairs a lookup type with the list of entries chosen for it.
 */
using System.Collections.Generic;
using MeltaVo.Core.Model.Network;

namespace MeltaVo.Core.ViewModels.Network
{
    public class NetworkLookupDataSelection
    {
        public NetworkLookupDataType LookupType { get; set; }

        public List<NetworkLookupData> Selection { get; set; }
    }
}
