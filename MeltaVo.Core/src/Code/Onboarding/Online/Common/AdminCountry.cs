/*
 * Country option with a code and a display name from the JSON keys code and name, plus two
 * document descriptions.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminCountry
{
    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    public string DescriptionPassport { get; set; }

    public string DescriptionIdCard { get; set; }

    /// <summary>
    /// Returns Name, so any list or picker that shows the object displays the country name.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }
}
