/*
 * Availability states coded AVAILABLE and NOT_AVAILABLE through Display Descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Go.Common
{
    public enum AvailabilityStatus
    {
        [Display(Description = "AVAILABLE")]
        Available,

        [Display(Description = "NOT_AVAILABLE")]
        NotAvailable
    }
}
