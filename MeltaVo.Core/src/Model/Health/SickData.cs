/*
 * Input for a sickness report: the first sick day with a separate time string, an optional
 * expected recovery date, a phone number and the absence type.
 */
using MeltaVo.Core.Model.Health.Enums;
using MeltaVo.Core.Utils;
using System;

namespace MeltaVo.Core.Model.Health
{
    public class SickData
    {
        public DateTime FirstSicknessDay { get; set; }
        public string FirstSicknessTime { get; set; }
        public DateTime? ExpectedRecoveryDate { get; set; }
        public string PhoneNumber { get; set; }
        public SicknessType SicknessType { get; set; }

        public SickData()
        {

        }       
    }
}
