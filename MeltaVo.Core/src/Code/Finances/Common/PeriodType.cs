/*
 * Pay period lengths, each coded by one letter in its Display Description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Finances.Common
{
    public enum PeriodType
    {
        [Display(Description = "W")]
        Week,

        [Display(Description = "M")]
        Month,

        [Display(Description = "P")]
        Period
    }
}
