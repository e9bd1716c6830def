/*
 * Whether a holiday balance is expressed in hours, an amount or both, each with a fixed numeric
 * value.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.SubViewModels.Finance;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model
{
    public enum HolidayBalanceType
    {
        Hours = 0,
        Amount = 1,
        HoursAndAmount = 2
    }
}
