/*
 * Payments query body, limited only by a maxResult count.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Finances
{
    public class PaymentsRequest
    {
        public int maxResult { get; set; }
    }
}
