/*
 * Go genders; Unknown carries an empty Description, while Male and Female carry MALE and FEMALE.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum GoGenderEnum
    {
        [Display(Description = "")]
        Unknown,

        [Display(Description = "MALE")]
        Male,

        [Display(Description = "FEMALE")]
        Female,
    }
}
