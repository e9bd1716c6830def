/*
 * Groups the support contact data into pool and placement lists and two info objects; no property
 * is initialised here, so each starts as null.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Support
{
    public class SupportContactInfo
    {

        public List<SupportPoolInfo> Pools { get; set; }
        
        public List<SupportPlacementInfo> Placements { get; set; }
        
        public SupportOnlineInfo OnlineInfo { get; set; }
        
        public SupportGoInfo GoInfo { get; set; }
    }
}
