/*
 * Apply body naming one job by its request number.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoApplyJobRequest
    {
        public string? requestNumber { get; set; }
    }
}
