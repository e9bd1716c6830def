/*
 * User roles numbered implicitly from zero, so an unset UserRole field equals All.
 */
namespace MeltaVo.Core.Code.Common.Models
{
    /// <summary>
    /// Actually RolesEnum
    /// </summary>
    public enum UserRole
    {
        All,
        Anonymous,
        LoggedIn,
        Contact,
        Employee,
        Iplan,
        Go,
        Health,
        Administrative,
        DORVIMEX,
        ExtraShifts,
        ExternalPayroll,
        TravelExpenses
    }
}
