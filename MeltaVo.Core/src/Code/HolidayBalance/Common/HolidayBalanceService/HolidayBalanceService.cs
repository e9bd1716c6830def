/*
 * Fetches holiday balances from the mobile API with a POST that has no body, and reports the
 * outcome through callbacks instead of a return value. On success the response's balances are
 * mapped to models and passed to onSuccess; any other status goes to onFailure. Either callback
 * may be null, and then that outcome is dropped without notice.
 */
using System;
using System.Collections.Generic;
using MeltaVo.Core.Services;
using System.Threading.Tasks;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Responses;

namespace MeltaVo.Core.Code.HolidayBalance.Common.HolidayBalanceService;

public class HolidayBalanceService : IHolidayBalanceService
{
    private const string _holidayBalanceResource = "finance/holiday/balance";
    private readonly IMobileApiService _mobileApiService;

    public HolidayBalanceService(IMobileApiService mobileApiService)
    {
        _mobileApiService = mobileApiService;
    }

    /// <summary>
    /// Implemented explicitly, so it can only be called through an IHolidayBalanceService
    /// reference.
    /// </summary>
    async Task IHolidayBalanceService.GetHolidayBalanceAsync(Func<List<Common.HolidayBalance>, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
    {
        var result = await _mobileApiService.ExecutePostAsync<HolidayBalanceResponse>(_holidayBalanceResource, null);

        if (result.Status == ServiceStatus.Success)
        {
            // Mapping happens only when there is a success callback to receive the list.
            if (onSuccess != null)
            {
                await onSuccess(HolidayBalanceMapper.CreateHolidayBalances(result.Data.balances));
            }
        }
        else if (onFailure != null)
        {
            await onFailure(result.Status);
        }
    }
}
