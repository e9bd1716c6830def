/*
 * Quit request body carrying only a reason string.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoQuitUserRequest
    {
        public string? reason { get; set; }
    }
}
