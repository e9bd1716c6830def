/*
 * Reply listing chapters, each a title with explanation text.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class VudChaptersResponse : BaseResponse
    {
        public List<VudChapterJson> chapters { get; set; }
    }
}
