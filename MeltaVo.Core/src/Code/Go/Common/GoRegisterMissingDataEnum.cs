/*
 * Pairs each missing Go registration field with a text code held in its DataAnnotations Display
 * attribute. Reading that Description yields the code, so enum member names may differ from the
 * codes, as MissingPlaceName and CITY do.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    /// Fields the server reports as missing; the description is the server field code, for example
    /// CITY for MissingPlaceName.
    /// </summary>
    public enum GoRegisterMissingDataEnum
    {
        [Display(Description = "FIRSTNAME")]
        MissingFirstName,

        [Display(Description = "INITIALS")]
        MissingInitials,

        [Display(Description = "SURNAME")]
        MissingSurname,

        [Display(Description = "GENDER")]
        MissingGender,

        [Display(Description = "DATEOFBIRTH")]
        MissingDateOfBirth,

        [Display(Description = "POSTALCODE")]
        MissingPostalCode,

        [Display(Description = "HOUSENUMBER")]
        MissingHouseNumber,

        [Display(Description = "STREETNAME")]
        MissingStreetName,

        [Display(Description = "CITY")]
        MissingPlaceName,

        [Display(Description = "PHONENUMBER")]
        MissingPhoneNumber,

        [Display(Description = "STUDENT")]
        MissingStudent,

        [Display(Description = "COUNTRY")]
        MissingCountry,

        /// <summary>
        /// Unlike the other codes, this one keeps the Missing prefix, and it covers a missing field
        /// that none of the members above name.
        /// </summary>
        [Display(Description = "MISSINGUNKNOWN")]
        MissingUnknown,
    }
}
