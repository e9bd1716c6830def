/*
 * Admin flow sign step body naming the chosen sign method.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class AdminFlowSignSelectRequest
    {
        public string? signMethod { get; set; }
    }
}
