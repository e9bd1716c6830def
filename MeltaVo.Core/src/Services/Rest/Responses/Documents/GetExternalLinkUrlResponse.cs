/*
 * Reply holding a single URL string alongside the BaseResponse fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Documents
{
    public class GetExternalLinkUrlResponse : BaseResponse
    {
        public string url { get; set; }
    }
}
