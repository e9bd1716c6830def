/*
 * Callback request body carrying only a free-text comment.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoCallbackRequest
    {
        public string? comment { get; set; }
    }
}
