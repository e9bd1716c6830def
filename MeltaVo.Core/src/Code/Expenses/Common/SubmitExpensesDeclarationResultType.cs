/*
 * Outcomes of submitting a declaration. The described members match server result text, and Error,
 * which has no description, is the fallback ExpensesService passes.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public enum SubmitExpensesDeclarationResultType
    {
        [Display(Description = "MAY_NOT_DECLARE")]
        MayNotDeclare,
        [Display(Description = "INVALID_ASSIGNMENTCODE")]
        InvalidAssignmentCode,
        [Display(Description = "NO_ATTACHMENTS")]
        NoAttachments,
        [Display(Description = "SUCCESS")]
        Success,
        Error
    }
}
