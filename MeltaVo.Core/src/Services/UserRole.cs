namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Represents the roles a user can have.
    /// </summary>
    public enum UserRole
    {
        /// <summary>
        /// No explicit values are set, so each member's number follows its position; inserting or
        /// reordering members changes the numbers of those after it.
        /// </summary>
        All,

        Anonymous,

        LoggedIn,

        Contact,

        Employee,

        Iplan,

        Go,

        Health,

        Administrative,

        TravelExpenses,

        DORVIMEX,

        ExtraShifts,

        ExternalPayroll
    }
}
