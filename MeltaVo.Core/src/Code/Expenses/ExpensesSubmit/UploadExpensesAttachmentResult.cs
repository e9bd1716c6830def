/*
 * Three-way upload outcome; unlike the service result enums, it carries no Display descriptions.
 */
namespace MeltaVo.Core.Code.Expenses.ExpensesSubmit
{
    public enum UploadExpensesAttachmentResult
    {
        Error,
        FileTooLarge,
        Success
    }
}
