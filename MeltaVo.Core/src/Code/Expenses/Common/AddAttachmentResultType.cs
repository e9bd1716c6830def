/*
 * Outcomes of adding an attachment, whose Display descriptions are matched against the server's
 * result text.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public enum AddAttachmentResultType
    {
        [Display(Description = "INVALID_CONTENT_TYPE")]
        InvalidContentType,
        [Display(Description = "INVALID_SIZE_ATTACHMENTS")]
        InvalidSizeAttachments,
        /// <summary>
        /// Has no description; ExpensesService assigns it directly when the status is
        /// RequestEntityTooLarge.
        /// </summary>
        InvalidFileSize,
        Error,
        [Display(Description = "SUCCESS")]
        Success
    }
}
