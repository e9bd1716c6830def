/*
 * Navigation payload that groups a list of lookup entries, the subset already selected and their
 * lookup type. The constructor stores the given list references without copying them.
 */
using System.Collections.Generic;
using MeltaVo.Core.Model.Network;

namespace MeltaVo.Core.ViewModels.Network
{
    public class NetworkLookupDataNavigationInfo
    {
        public NetworkLookupDataNavigationInfo(List<NetworkLookupData> lookupData, List<NetworkLookupData> selectedData, NetworkLookupDataType type)
        {
            this.LookupData = lookupData;
            this.SelectedData = selectedData;
            this.NetworkLookupDataType = type;
        }

        public List<NetworkLookupData> LookupData { get; set; }

        public List<NetworkLookupData> SelectedData { get; set; }

        public NetworkLookupDataType NetworkLookupDataType { get; set; }
    }   
}
