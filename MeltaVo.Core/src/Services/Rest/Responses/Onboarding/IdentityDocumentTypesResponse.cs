/*
 * Reply listing identity document types as plain strings.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class IdentityDocumentTypesResponse : BaseResponse
    {
        public List<string> identityDocumentTypes { get; set; }
    }
}
