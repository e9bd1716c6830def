namespace MeltaVo.Core.Code.Onboarding.Online.Common;

/// <summary>
/// The two description texts are shown per document type, passport or identity card, for this
/// country.
/// </summary>
public class AdminCountry
{
    public string Code { get; set; }

    public string Name { get; set; }

    public string DescriptionPassport { get; set; }

    public string DescriptionIdCard { get; set; }
}
