/*
 * Address validation error codes with uppercase Display descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum AdminAddressErrorCode
    {
        [Display(Description = "INVALID_POSTAL_CODE")]
        InvalidPostalCode,

        [Display(Description = "INVALID_ADDRESS")]
        InvalidAddress,

        [Display(Description = "INVALID_COUNTRY_CODE")]
        InvalidCountryCode,

        [Display(Description = "FIELD_MISSING")]
        FieldMissing,

        /// <summary>
        /// Unknown has no description; the enum's default value is InvalidPostalCode, member zero,
        /// not Unknown.
        /// </summary>
        Unknown
    }
}
