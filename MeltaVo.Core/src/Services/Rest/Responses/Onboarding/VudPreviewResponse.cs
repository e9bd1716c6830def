/*
 * Preview content as bytes, which Newtonsoft reads from a base64 string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class VudPreviewResponse : BaseResponse
    {
        public byte[] data { get; set; }
    }
}
