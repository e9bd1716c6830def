/*
 * Identification file kinds, front, back and selfie, with an undescribed Unknown last at value 3.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum IdentificationFileType
    {
        [Display(Description = "FRONT")]
        Front,

        [Display(Description = "BACK")]
        Back,

        [Display(Description = "SELFIE")]
        Selfie,

        Unknown
    }
}
