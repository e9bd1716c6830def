/*
 * Four approval process kinds, valued 0 (AutomaticReject) to 3 (NormalProcedure).
 */
namespace MeltaVo.Core.Services
{
    public enum ApprovalProcessTypes
    {
        AutomaticReject,

        AutomaticApprove,

        ManualApprove,

        NormalProcedure
    }
}
