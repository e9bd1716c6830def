/*
 * Holds an address split into postal parts, with both a country object and a separate country
 * code.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminAddress
{
    public string PostalCode { get; set; }

    public string HouseNumber { get; set; }

    public string HouseNumberSuffix { get; set; }

    public string Street { get; set; }

    public string City { get; set; }

    public AdminCountry Country { get; set; }

    public string CountryCode { get; set; }

    /// <summary>
    /// Joins the three parts with single spaces, so Street "Main", HouseNumber "12" and a null
    /// suffix give "Main 12 " with a trailing space.
    /// </summary>
    public string StreetAndHouseNumber => $"{Street} {HouseNumber} {HouseNumberSuffix}";
}
