/*
 * Pairs a fetched address with the list of countries that may be chosen for it.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminAddressResult
{
    public AdminAddress Address { get; set; }

    public List<AdminCountry> AllowedCountries { get; set; }
}
