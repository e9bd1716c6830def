/*
 * Stored registration status per key, with its recorded time as text and a derived expiry one day
 * later.
 */
using MeltaVo.Core.Code.Go.Common;
using SQLite;
using System;
using MileFen.Core.Extensions;

namespace MeltaVo.Core.Model.Entities
{
    public class GoRegistrationStatus
    {
        [PrimaryKey]
        public string Key { get; set; }
        public RegistrationStatusEnum Status { get; set; }
        public string Date { get; set; }


        [Ignore]
        public DateTime ParsedDate
        {
            get
            {
                // An empty or null Date gives DateTime.MinValue without any parse attempt.
                if (string.IsNullOrEmpty(Date))
                    return DateTime.MinValue;
                else
                    return Date.Convert(DateFormat);
            }
        }

        [Ignore]
        public DateTime WaitStatusExpireDate
        {
            get
            {
                // Adds one day to ParsedDate, so a Date at 10:00:00 expires at 10:00:00 the next
                // day.
                return ParsedDate.AddDays(1);
            }
        }

        private static string DateFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
