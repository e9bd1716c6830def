/*
 * Maps REST balance records into HolidayBalance objects: the list method passes each entry to the
 * single-item method. A null input list yields an empty list and null entries are dropped, so the
 * result never holds nulls.
 */
using System;
using System.Collections.Generic;
using MileFen.Core.Extensions;
using MeltaVo.Core.Services.Rest.Responses;

namespace MeltaVo.Core.Code.HolidayBalance.Common.HolidayBalanceService;

public static class HolidayBalanceMapper
{
    public static List<Common.HolidayBalance> CreateHolidayBalances(List<HolidayBalanceJson> holidayBalanceJsons)
    {
        var list = new List<Common.HolidayBalance>();
        if (holidayBalanceJsons == null)
        {
            return list;
        }

        foreach (var holidayBalanceJson in holidayBalanceJsons)
        {
            var holidayBalance = CreateHolidayBalance(holidayBalanceJson);
            if (holidayBalance != null)
            {
                list.Add(holidayBalance);
            }
        }

        return list;
    }

    public static Common.HolidayBalance CreateHolidayBalance(HolidayBalanceJson holidayBalanceJson)
    {
        if (holidayBalanceJson == null)
        {
            return null;
        }

        // Constructing the model resolves its services, so mapping needs the dependency container
        // to be set up.
        var holidayBalance = new Common.HolidayBalance();
        holidayBalance.HolidayHours = holidayBalanceJson.holidayHours;
        holidayBalance.HolidayAmount = holidayBalanceJson.holidayAmount;
        holidayBalance.HourTariff = holidayBalanceJson.hourTariff;
        holidayBalance.NamePaymentAdministration = holidayBalanceJson.namePaymentAdministration;
        // A null or empty referenceDate falls back to the current local time. Otherwise the string
        // goes through the Convert extension.
        holidayBalance.ReferenceDate = string.IsNullOrEmpty(holidayBalanceJson.referenceDate) ? DateTime.Now : holidayBalanceJson.referenceDate.Convert();

        return holidayBalance;
    }
}
