namespace MileFen.Core.Definitions.Molecules.BottomSheets
{
    /// <summary>
    /// Bottom sheet with two actions; adds only the right-hand button.
    /// </summary>
    public interface IDoubleButtonBottomSheet : IBottomSheet
    {
        /// <summary>
        /// Get-only, so screens configure this button rather than replace it.
        /// </summary>
        MileFen.Core.Definitions.Molecules.Buttons.IDefaultButton RightTextButton { get; }
    }
}
