/*
 * Holds a recovery day together with its time, the time kept as a separate unparsed string.
 */
using System;

namespace MeltaVo.Core.Model.Health
{
    public class BetterData
    {
        public DateTime BetterDay { get; set; }
        public string BetterTime { get; set; }

        public BetterData()
        {
        }
    }
}
