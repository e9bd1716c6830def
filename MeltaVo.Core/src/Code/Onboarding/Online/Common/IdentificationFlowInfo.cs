/*
 * Identification flow status, its list of steps, and the document type that was chosen.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class IdentificationFlowInfo
{
    public IdentificationFlowStatus Status { get; set; }

    public List<IdentificationFlowStepInfo> Steps { get; set; }

    public IdentificationDocumentType SelectedIdentityDocumentType { get; set; }
}
