/*
 * Request payload capping how many payment entries the server returns.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class PaymentsRequest
    {
        public int maxResult { get; set; }
    }
}
