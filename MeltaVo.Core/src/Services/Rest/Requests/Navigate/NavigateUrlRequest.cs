/*
 * Navigation URL request that names only the navigation type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Navigate
{
    public class NavigateUrlRequest
    {
        public string? navigationType { get; set; }
    }
}
