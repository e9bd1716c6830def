using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// A country given as a code and a name.
    /// </summary>
    public class AdminCountry
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Returns Name so that pickers display the country name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
