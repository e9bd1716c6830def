/*
 * Plain data for a sickness report: first day and time, optional expected recovery date, phone
 * number and type.
 */
using System;

namespace MeltaVo.Core.Code.Health.Common
{
    public class SickData
    {
        public DateTime FirstSicknessDay { get; set; }
        public string FirstSicknessTime { get; set; }
        public DateTime? ExpectedRecoveryDate { get; set; }
        public string PhoneNumber { get; set; }
        public SicknessType SicknessType { get; set; }
    }
}
