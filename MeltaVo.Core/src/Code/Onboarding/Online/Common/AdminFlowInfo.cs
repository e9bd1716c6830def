/*
 * Summarises the admin flow: its status, its per-step details, and the chosen sign method
 * alongside the allowed ones.
 */
using System.Collections.Generic;
using MeltaVo.Core.Code.Onboarding.Common;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminFlowInfo
{
    public AdminFlowStatus Status { get; set; }

    public List<AdminFlowStepInfo> Steps { get; set; }

    public SignMethodType SelectedSignMethod { get; set; }

    public List<SignMethodType> AllowedSignMethods { get; set; }
}
