/*
 * Actions a shift allows, with None last at 4 and undescribed, so an unset value reads as Confirm.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public enum ShiftAllowedAction
    {
        [Display(Description = "CONFIRM")]
        Confirm,

        [Display(Description = "ACCEPT_REJECT")]
        AcceptReject,

        [Display(Description = "OFFER")]
        Offer,

        [Display(Description = "REVOKE_OFFER")]
        RevokeOffer,

        None
    }
}
