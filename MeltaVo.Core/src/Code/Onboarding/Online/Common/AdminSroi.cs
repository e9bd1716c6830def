/*
 * Income position plus a social security number, the latter read from the JSON key
 * socialSecurityNumber.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminSroi
{
    public IncomePositionType IncomePosition { get; set; }

    [JsonProperty("socialSecurityNumber")]
    public string SocialSecurityNumber { get; set; }
}
