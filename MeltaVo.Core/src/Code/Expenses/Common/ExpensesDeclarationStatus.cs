/*
 * Statuses an expenses declaration can reach: received, waiting for approval, approved or
 * disapproved, removed or revoked. Each is tagged with an upper-case Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public enum ExpensesDeclarationStatus
    {
        [Display(Description = "RECEIVED")]
        Received,
        [Display(Description = "TO_BE_APPROVED")]
        ToBeApproved,
        [Display(Description = "APPROVED")]
        Approved,
        [Display(Description = "DISAPPROVED")]
        Disapproved,
        [Display(Description = "REMOVED")]
        Removed,
        [Display(Description = "REVOKED")]
        Revoked,
    }
}
