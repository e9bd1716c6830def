/*
 * Holds the string values a notification parameter may carry as travel-expense rejection codes;
 * the fields are public static and not readonly, so any code can reassign them.
 */
namespace MeltaVo.Core.Model.Messages
{
    public static class NotificationMessageParameterValues
    {
        public static string ParameterValueTravelExpensesRejectionCodeInvalidDeclaration = "InvalidDeclaration";
        public static string ParameterValueTravelExpensesRejectionCodeInvalidAmount = "InvalidAmount";
        public static string ParameterValueTravelExpensesRejectionCodeInvalidBurdenOfProof = "InvalidBurdenOfProof";
    }
}
