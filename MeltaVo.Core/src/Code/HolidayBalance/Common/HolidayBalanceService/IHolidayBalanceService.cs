/*
 * Declares holiday balance fetching; both delegates default to null, so callers may pass neither.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.HolidayBalance.Common.HolidayBalanceService
{
    public interface IHolidayBalanceService
    {
        Task GetHolidayBalanceAsync(Func<List<Common.HolidayBalance>, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
    }
}
