/*
 * Extends BaseResponse with support contact data: lists of pool and placement entries plus single
 * online and go entries. All four types derive from BaseSupportContactInfoJson, so each carries a
 * contact form flag, a phone number and three social profile addresses. Pool entries add a name;
 * placement entries add a label, unit, branch and a subject list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class SupportContactInfoResponse : BaseResponse
    {
        public List<SupportPoolInfoJson> pools { get; set; }
        public List<SupportPlacementInfoJson> placements { get; set; }
        public SupportOnlineInfoJson onlineSupport { get; set; }
        public SupportGoInfoJson goSupport { get; set; }

        public SupportContactInfoResponse()
        {
        }
    }

    public abstract class BaseSupportContactInfoJson
    {
        /// <summary>
        /// A JSON null for contactForm is skipped, leaving it false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool contactForm { get; set; }
        public string phoneNumber { get; set; }
        public string twitterAddress { get; set; }
        public string facebookAddress { get; set; }
        public string linkedInAddress { get; set; }
    }

    public class SupportPoolInfoJson : BaseSupportContactInfoJson
    {
        public string poolName { get; set; }

        public SupportPoolInfoJson()
        {
        }
    }

    public class SupportPlacementInfoJson : BaseSupportContactInfoJson
    {
        public string labelCode { get; set; }
        public string unitCode { get; set; }
        public string branchName { get; set; }
        public List<string> subjects { get; set; }

        public SupportPlacementInfoJson()
        {
        }
    }

    /// <summary>
    /// Adds no members; the online and go entries differ from the base only by type.
    /// </summary>
    public class SupportOnlineInfoJson : BaseSupportContactInfoJson
    {
        public SupportOnlineInfoJson()
        {
        }
    }

    public class SupportGoInfoJson : BaseSupportContactInfoJson
    {
        public SupportGoInfoJson()
        {
        }
    }
}
