/*
 * An identification file's bytes, which Newtonsoft reads from a base64 JSON string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class GetIdentificationFileResponse : BaseResponse
    {
        public byte[] data { get; set; }
    }
}
