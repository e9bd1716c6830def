/*
 * Profile fields that can be sent as an update, with the language mapped to the JSON key language;
 * AdminProfile builds on this type.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminUpdateProfile
{
    public string FirstName { get; set; }

    [JsonProperty("socialSecurityNumber")]
    public string SocialSecurityNumber { get; set; }

    [JsonProperty("language")]
    public AdminLanguageType LanguageType { get; set; }
}
