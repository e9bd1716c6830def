/*
 * Process type selection body carrying a single processType string.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class SelectProcessTypeRequest
    {
        public string? processType { get; set; }
    }
}
