/*
 * Names three balance kinds: hours, amount, or hours and amount.
 */
namespace MeltaVo.Core.Code.HolidayBalance.Common
{
    public enum HolidayBalanceType
    {
        Hours,
        Amount,
        HoursAndAmount
    }
}
