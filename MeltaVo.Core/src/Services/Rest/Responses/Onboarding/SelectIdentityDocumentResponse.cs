/*
 * Reply to selecting an identity document, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class SelectIdentityDocumentResponse : BaseResponse
    {
        public string selectIdentityDocumentResult { get; set; }
    }
}
