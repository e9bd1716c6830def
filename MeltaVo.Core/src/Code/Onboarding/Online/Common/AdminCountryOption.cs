/*
 * Pairs an AdminCountry with a bool marking whether it is selected.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public class AdminCountryOption
    {
        public AdminCountry Country { get; set; }
        public bool IsSelected { get; set; }
    }
}
