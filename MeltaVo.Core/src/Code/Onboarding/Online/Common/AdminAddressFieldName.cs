/*
 * Address field names, each labelled by an uppercase Display description except Unknown.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminAddressFieldName
    {
        [Display(Description = "POSTAL_CODE")]
        PostalCode,

        [Display(Description = "HOUSE_NUMBER")]
        HouseNumber,

        [Display(Description = "HOUSE_NUMBER_SUFFIX")]
        HouseNumberSuffix,

        [Display(Description = "STREET")]
        Street,

        [Display(Description = "CITY")]
        City,

        [Display(Description = "COUNTRY_CODE")]
        CountryCode,

        /// <summary>
        /// Unknown is last (value 6), so an unset field of this type reads as PostalCode.
        /// </summary>
        Unknown
    }
}
