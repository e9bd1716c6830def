/*
 * Promotion request body carrying only the platform type.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class PromotionRequest
    {
        public string? platformType { get; set; }
    }
}
