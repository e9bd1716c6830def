/*
 * Reasons a declaration can be rejected: an invalid declaration, amount, proof, attachment week or
 * expenses week, an unreadable attachment, expenses already paid, or different expenses. Like the
 * other expense enums, each member carries an upper-case Display description, and none is set
 * aside as a fallback.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public enum ExpensesReasonRejectedStatus
    {
        [Display(Description = "INVALID_DECLARATION")]
        InvalidDeclaration,
        [Display(Description = "INVALID_AMOUNT")]
        InvalidAmount,
        [Display(Description = "INVALID_BURDEN_OF_PROOF")]
        InvalidBurdenOfProof,
        [Display(Description = "INVALID_ATTACHMENT_WEEK")]
        InvalidAttachmentWeek,
        [Display(Description = "INVALID_EXPENSES_WEEK")]
        InvaldExpensesWeek,
        [Display(Description = "ATTACHMENT_UNREADABLE")]
        AttachmentUnreadable,
        [Display(Description = "EXPENSES_PAID")]
        ExpensesPaid,
        [Display(Description = "DIFFERENT_EXPENSES")]
        DifferentExpenses
    }
}
