/*
 * Reply to uploading an identification file, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class UploadIdentificationFileResponse : BaseResponse
    {
        public string uploadIdentificationFileResult { get; set; }
    }
}
