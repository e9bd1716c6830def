/*
 * Collects the string codes that an inbox message parameter can carry to say why travel expenses
 * were rejected. This gives other code one shared set of values to compare against.
 */
namespace MeltaVo.Core.Code.Inbox.Common
{
    public static class InboxMessageParameterValues
    {
        /// <summary>
        /// Each value is matched as an exact string, so editing a literal changes which incoming
        /// codes any comparison against it accepts.
        /// </summary>
        public static string ParameterValueTravelExpensesRejectionCodeInvalidDeclaration = "InvalidDeclaration";
        public static string ParameterValueTravelExpensesRejectionCodeInvalidAmount = "InvalidAmount";
        public static string ParameterValueTravelExpensesRejectionCodeInvalidBurdenOfProof = "InvalidBurdenOfProof";
        public static string ParameterValueTravelExpensesRejectionCodeAttachmentUnreadable = "AttachmentUnreadable";
        public static string ParameterValueTravelExpensesRejectionCodeDifferentExpenses = "DifferentExpenses";
        public static string ParameterValueTravelExpensesRejectionCodeExpensesPaid = "ExpensesPaid";
        public static string ParameterValueTravelExpensesRejectionCodeInvalidAttachmentWeek = "InvalidAttachmentWeek";
        public static string ParameterValueTravelExpensesRejectionCodeInvaldExpensesWeek = "InvaldExpensesWeek";
    }
}
