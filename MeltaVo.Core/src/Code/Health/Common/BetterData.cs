/*
 * Plain holder for a day value and a separate time string.
 */
using System;

namespace MeltaVo.Core.Code.Health.Common
{
    public class BetterData
    {
        public DateTime BetterDay { get; set; }
        public string BetterTime { get; set; }
    }
}
