/*
 * A tax reduction flag and its start date, with lowercase property names.
 */
using System;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public partial class LbvData
{
    public bool taxReduction { get; set; }

    public DateTime taxReductionStartDate { get; set; }
}
