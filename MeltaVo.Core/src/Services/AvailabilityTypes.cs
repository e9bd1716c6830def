/*
 * Binary availability choice, Available (0) or Unavailable (1), with upper-case Display
 * Descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Services
{
    public enum AvailabilityTypes
    {
        [Display(Description = "AVAILABLE")]
        Available,

        [Display(Description = "UNAVAILABLE")]
        Unavailable
    }
}
