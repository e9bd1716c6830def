/*
 * Reply listing the banks that can be chosen.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class PreboardingBanksResponse : BaseResponse
    {
        public List<PreboardingBankJson> banks { get; set; }
    }
}
