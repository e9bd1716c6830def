/*
 * Named group of network contacts, split into those working now and those who worked there before.
 */
using System.Collections.Generic;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Network
{
    public class CompanyNetwork
    {
        public string Name { get; set; }
        public List<NetworkContact> CurrentWorkingContacts { get; set; }
        public List<NetworkContact> PastWorkingContacts { get; set; }
    }
}
