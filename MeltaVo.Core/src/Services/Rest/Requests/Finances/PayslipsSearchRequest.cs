/*
 * Paged payslip search in which start is written as the JSON property "from" next to size.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Finances
{
    public class PayslipsSearchRequest
    {
        [JsonProperty(PropertyName = "from")]
        public int start { get; set; }
        public int size { get; set; }
    }
}
