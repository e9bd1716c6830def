/*
 * Reply holding a URL string alongside the BaseResponse fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Navigate
{
    public class NavigateUrlResponse: BaseResponse
    {
        public string url { get; set; }
    }
}
