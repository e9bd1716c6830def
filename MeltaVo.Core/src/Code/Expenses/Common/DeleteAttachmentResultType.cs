/*
 * Outcomes of deleting an attachment. Error has no description and is the fallback ExpensesService
 * passes when it converts the result text.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public enum DeleteAttachmentResultType
    {
        [Display(Description = "DECLARATION_ALREADY_FINAL")]
        DeclarationAlreadyFinal,
        [Display(Description = "SUCCESS")]
        Success,
        Error
    }
}
