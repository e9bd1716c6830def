/*
 * Support contact info query keyed by an integer flow id.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class SupportContactInfoRequest
    {
        public int flowId { get; set; }
    }
}
