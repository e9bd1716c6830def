/*
 * Processing steps coded VALIDATE_CONTACT, VALIDATE_PERSON, VALIDATE_ADDRESS and FINAL in their
 * Display Descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum ProcessingType
    {
        [Display(Description = "VALIDATE_CONTACT")]
        ValidateContact,

        [Display(Description = "VALIDATE_PERSON")]
        ValidatePerson,

        [Display(Description = "VALIDATE_ADDRESS")]
        ValidateAddress,

        [Display(Description = "FINAL")]
        Final
    }
}
