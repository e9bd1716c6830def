/*
 * Holds one set of expense figures (amount, travel type, accommodation name and day count), which
 * a declaration uses for both its declared and its accepted values when read from or sent to the
 * server.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Model.Expenses
{
    /// <summary>
    /// Default values are dropped when serialising, so 0, null and missing look alike.
    /// </summary>
    public class ExpensesValues
    {
        /// <summary>
        /// On deserialising, a missing amount leaves 0.
        /// </summary>
        [JsonProperty(PropertyName = "amount", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public double amount { get; set; }

        [JsonProperty(PropertyName = "travelType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string travelType { get; set; }

        [JsonProperty(PropertyName = "accommodationName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string accommodationName { get; set; }

        /// <summary>
        /// A whole-number day count, so a fractional value is not held.
        /// </summary>
        [JsonProperty(PropertyName = "numberOfDays", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int numberOfDays { get; set; }
    }
}
