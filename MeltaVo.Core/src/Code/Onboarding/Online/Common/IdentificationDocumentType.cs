/*
 * Document kinds, each but Unknown tagged with an upper-case Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// Unknown has no Description.
    /// </summary>
    public enum IdentificationDocumentType
    {
        [Display(Description = "PASSPORT")]
        Passport,

        [Display(Description = "IDENTITY_CARD")]
        IdentityCard,

        [Display(Description = "DRIVING_LICENSE")]
        DrivingLicense,

        /// <summary>
        /// Declared last, so its underlying value is 3.
        /// </summary>
        Unknown
    }
}
