namespace MeltaVo.Droid.Code.Onboarding.Online.Overview
{
    /// <summary>
    /// View types of the onboarding timeline list: the title cell and the step info cell.
    /// </summary>
    public enum CellType
    {
        FlowTitle,
        FlowStepInfo
    }
}
